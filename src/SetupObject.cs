/*
 * Serves as the base for XML-driven form items. Setup fills an item from its node, and Send joins
 * the parts with "|" into one UDP datagram.
 */
using UnityEngine;
using XMLSystem.Xml;

public abstract class SetupObject : MonoBehaviour
{
    public abstract void Setup(XmlDocumentNode node);

    protected void Send(params string[] commands) =>
        UDPConnection.Send(string.Join(Messages.Separator, commands));
}
