/*
 * Builds a setup form from a game's XML node. Each child of its "Setup" node is matched, ignoring
 * case, to a prefab of the same name, then instantiated under formParent and filled through Setup.
 * Children with no matching prefab are skipped. The menu button destroys the form.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMLSystem.Xml;

public class UniversalGameSetup : MonoBehaviour
{
    [SerializeField] private Button goToMenuBtn;
    [SerializeField] private RectTransform formParent;
    [SerializeField] private SetupObject[] ui_prefabs;

    private void Start()
    {
        goToMenuBtn.onClick.AddListener(Close);
    }

    public void SetNode(XmlDocumentNode game_node)
    {
        foreach (var item in game_node["Setup"])
        {
            // Matches on the prefab object's name, so a child named "slider" picks a prefab named
            // "Slider"; if names repeat, the first match in ui_prefabs wins.
            var prefab = System.Array.Find(ui_prefabs, pref => pref.name.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));
            if (prefab != null) Instantiate(prefab, formParent).Setup(item);
        }
    }

    private void Close() => Destroy(gameObject);
}
