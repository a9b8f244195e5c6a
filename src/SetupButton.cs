/*
 * Acts as a button form item. Setup shows the node's "title", and from Start on each click sends
 * the node's "command_id" alone as a datagram through SetupObject.Send.
 */
using XMLSystem.Xml;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetupButton : SetupObject
{
    [SerializeField] private Button btn;
    [SerializeField] private TextMeshProUGUI label;

    XmlDocumentNode node;

    private void Start() 
    {
        btn.onClick.AddListener(() => Send(node.GetValue("command_id")));    
    }

    public override void Setup(XmlDocumentNode _node)
    {
        node = _node;

        label.text = node.GetValue("title");
    }
}
