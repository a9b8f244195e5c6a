/*
 * Builds a group of mutually exclusive options from one XML node. Setup creates a SandboxToggle
 * for each child node under the ToggleGroup and subscribes to it. Each change is sent as
 * "command_id|child id|True/False", with command_id read from the group node.
 */
using XMLSystem.Xml;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetupToggleGroup : SetupObject
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private ToggleGroup group;

    [SerializeField] SandboxToggle togglePref;

    XmlDocumentNode node;

    public override void Setup(XmlDocumentNode _node)
    {
        node = _node;
        title.text = node.GetValue("title");

        foreach (var item in node)
        {
            var t = Instantiate(togglePref, group.transform);
            t.SetNode(item, group);
            t.OnValueChange += Tg_OnValueChange;
        }
    }

    private void Tg_OnValueChange(bool value, string id)
    {
        // Switching between options raises two events, False for the old option and True for the
        // new one, so two datagrams go out.
        Send(node.GetValue("command_id"), id, value.ToString());
    }
}
