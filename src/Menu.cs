/*
 * Main menu that asks the server for its game list, pages it four games at a time into menuGrid,
 * and forwards close-app and sound-mute requests. Replies reach OnGetGames through OnDataRecieved;
 * it rebuilds the page table and makes _startIndexMenu differ from startIndexMenu. The next and
 * previous buttons only change startIndexMenu, and Update redraws whenever the two differ.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using XMLSystem.Xml;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
	[SerializeField] Button closeAppBtn=null;
	[SerializeField] Button soundBtn=null;
	[SerializeField] RectTransform menuGrid=null;
	[SerializeField] TextMeshProUGUI tmp_titleText=null;
	[SerializeField] MenuButton buttonPref=null;

	/// <summary>
	/// Last page drawn. -1 differs from the initial 0, so the first Update draws, or asks for games
	/// again if no list has arrived yet.
	/// </summary>
	int _startIndexMenu = -1;
	/// <summary>
	/// Maps a page number to the index of the page's first game.
	/// </summary>
	Dictionary<int, int> menuList = new Dictionary<int, int>();
	int startIndexMenu = 0;
	XmlDocument doc;
	bool isSoundMute = false;

	void Start()
	{
		UDPConnection.Instance.OnDataRecieved.AddListener(OnGetGames);
		UDPConnection.Send(PlayerPrefs.GetString("ip"), "#getgames");

		closeAppBtn.onClick.AddListener(() => {
			MessageBox.Show(MessageBox.MessageBoxType.Info, "Вы хотите выключить приложение?", MessageBox.MessageBoxButtons.YesNo, () =>
			{
				UDPConnection.Send("closeapp");
			}, null);
		});

		soundBtn.onClick.AddListener(() => {
			isSoundMute = !isSoundMute;
			soundBtn.targetGraphic.color = isSoundMute ? Color.gray : new Color(1.0f, 0.9411765f, 0.6901961f, 1);
			// Sends 0 when muting and 1 when unmuting.
			UDPConnection.Send("#sound_mute|" + (isSoundMute ? "0" : "1"));
		});
	}

	void OnDestroy()
	{
		UDPConnection.Instance.OnDataRecieved.RemoveListener(OnGetGames);
	}

	void OnGetGames(string xml)
	{
		// фильтр
		if (xml.StartsWith("#games")) {
			doc = new XmlDocument();
			doc.Load(xml.After("|"));
			tmp_titleText.text = doc["Title"].GetInnerTextValue("Ru");
			int firstIdx = 0;
			menuList.Clear();
			// Собираем массив с кнопками по 4 в каждом меню
			for (int t = 0; t < doc["Games"].Count; t += 4) {
				menuList.Add(firstIdx, t);
				firstIdx++;
			}
			// Makes the indexes differ so Update redraws the current page with the new data.
			_startIndexMenu = startIndexMenu - 1;

			// запрашиваем громкость
			UDPConnection.Send("#getsound");
		} else if (xml.StartsWith("#sound_mute")) {
			isSoundMute = xml.After("|").ToLower() == "true";
			soundBtn.targetGraphic.color = isSoundMute ? Color.gray : new Color(1.0f, 0.9411765f, 0.6901961f, 1);
		}
	}

	void Update()
	{
		// Когда индекс меняется - создаем кнопки
		if (startIndexMenu != _startIndexMenu) {
			_startIndexMenu = startIndexMenu;
			while (menuGrid.childCount > 0) {
				// Destroy is deferred to the end of the frame, so with it childCount would never
				// fall and this loop would not end.
				DestroyImmediate(menuGrid.GetChild(0).gameObject);
			}

			if (menuList.Count > 0) {
				for (int t = menuList[startIndexMenu]; t < (menuList[startIndexMenu] + 4); t++) {
					// The last page may hold fewer than four, so with 10 games page 2 shows games
					// 8 and 9.
					if (t >= doc["Games"].Count)
						break;

					MenuButton obj = Instantiate(buttonPref, menuGrid);
					obj.game_node = doc["Games"][t];
				}
			} else {
				UDPConnection.Send(PlayerPrefs.GetString("ip"), "#getgames");
			}
		}
	}

	public void LoadNextMenuGames()
	{
		if (menuList.Count == 0) return;
		// Mathf.Repeat wraps around: with 3 pages, next from 2 goes to 0 and previous from 0 goes
		// to 2.
		startIndexMenu = (int)Mathf.Repeat(startIndexMenu + 1, menuList.Count);
	}

	public void LoadPrevMenuGames()
	{
		if (menuList.Count == 0) return;
		startIndexMenu = (int)Mathf.Repeat(startIndexMenu - 1, menuList.Count);
	}

	public void LoadWizard()
	{
		SceneManager.LoadScene("SetupWizard");
	}

	public void SetIP()
	{
		MessageBox.ShowInput("Параметры", "Введите ip адресс песочницы\n(например192.168.0.1)",
			PlayerPrefs.HasKey("ip") ? PlayerPrefs.GetString("ip") : "",
			MessageBox.MessageBoxButtons.OkCancel,
			(ipstr) => {
				Debug.Log("Set ip: " + ipstr);
				PlayerPrefs.SetString("ip", ipstr);
				UDPConnection.UpdateIP();
			}, null);
	}
}
