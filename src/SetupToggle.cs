/*
 * Acts as a single toggle form item. Setup sets the title and the initial state, and from Start on
 * each change sends "command_id|True" or "command_id|False", the text that bool.ToString produces.
 */
using XMLSystem.Xml;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetupToggle : SetupObject
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private TextMeshProUGUI label;

    XmlDocumentNode node;

    void Start()
    {
        toggle.onValueChanged.AddListener((val) => Send(node.GetValue("command_id"), val.ToString()));
    }

    public override void Setup(XmlDocumentNode _node)
    {
        node = _node;

        label.text = node.GetValue("title");
        toggle.isOn = node.GetValue<bool>("value");
    }
}
