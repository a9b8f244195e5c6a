/*
 * Menu entry for one game node that labels itself from the node's Russian name. On click it asks
 * the server to start the game and opens that game's setup panel. The panel is held in a static
 * field shared by every button, so each click replaces whatever panel any button opened.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using XMLSystem.Xml;

public class MenuButton : MonoBehaviour
{
	public XmlDocumentNode game_node;
	static GameObject currentSetupPanel;

	void Start()
	{
		Text textComponent = GetComponentInChildren<UnityEngine.UI.Text>();
		if (textComponent) {
			textComponent.text = game_node["Name"]["Ru"].InnerText;
		} else {
			GetComponentInChildren<TextMeshProUGUI>().text = game_node["Name"]["Ru"].InnerText;
		}
	}

	public void OnClick()
	{
		// Send command to server
		if (PlayerPrefs.HasKey("ip")) {
			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#startgame|" + game_node["Scene"].InnerText + "|" + game_node["Scene"].GetValue("arg"));
			if (currentSetupPanel != null)
				Destroy(currentSetupPanel);

			if (game_node["Setup"] != null && !string.IsNullOrEmpty(game_node["Setup"].InnerText)) {
				var setupPrefab = Resources.Load<UniversalGameSetup>("UniversalGameSetup");
				// A Setup node without children names a prefab under Resources. One with children
				// is handed to the UniversalGameSetup prefab.
				if (game_node["Setup"].Count == 0)
					currentSetupPanel = Instantiate(Resources.Load<GameObject>(game_node["Setup"].InnerText), transform.parent.parent);
				else if (setupPrefab != null) {
					var comp = Instantiate<UniversalGameSetup>(setupPrefab, transform.parent.parent);
					comp.SetNode(game_node);
					currentSetupPanel = comp.gameObject;
				}
			}
		}
	}
}
