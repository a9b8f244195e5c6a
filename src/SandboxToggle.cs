/*
 * Represents one option inside a toggle group built from an XML node. SetNode fills the label and
 * the initial state and joins the shared ToggleGroup. Every later change of the toggle is raised
 * through OnValueChange together with the node's "id" value, and SetupToggleGroup sends it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using XMLSystem.Xml;

public class SandboxToggle : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private TextMeshProUGUI label;

    XmlDocumentNode node;

    public event ToggleHandler OnValueChange;
    public delegate void ToggleHandler(bool value, string id);

    void Start()
    {
        // The node is read when the event fires, so SetNode must have run before the user can flip
        // the toggle.
        toggle.onValueChanged.AddListener((val) => OnValueChange?.Invoke(val, node.GetValue("id")));
    }

    public void SetNode(XmlDocumentNode _node, ToggleGroup group)
    {
        node = _node;
        label.text = node.GetValue("title");
        toggle.group = group;
        // SetupToggleGroup calls SetNode right after Instantiate, before Start adds the listener,
        // so this initial value is not broadcast.
        toggle.isOn = node.GetValue<bool>("value");
    }

    private void OnDestroy()
    {
        OnValueChange = null;
    }
}
