/*
 * Registration screen that asks the server for activation status, then either moves on to the game
 * menu or shows a form for entering a key. Replies reach ActivationEvent through OnDataRecieved,
 * and until one arrives Update repeats the request every timeWait seconds. Sending the form clears
 * the received flag, so polling resumes until the next activation answer. A missing address is
 * asked for with an input box, and the request is retried after OK.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RegistrationFormScreen : MonoBehaviour
{
	public GameObject gameMenuPref;
	public GameObject refreshButton;
	public GameObject form;
	public InputField textField;
	float t = 0; // регулятор времени до следующей проверки регистрации
	/// <summary>
	/// True once an "#activation" reply has arrived, which stops the polling in Update.
	/// </summary>
	bool isGettedActivationInfo = false;
	float timeWait = 60f;

	void Start()
	{
		UDPConnection.Instance.OnDataRecieved.AddListener(ActivationEvent);
		GetActivationInfo();
	}

	void Update()
	{
		if (!isGettedActivationInfo)
		{
			// Запрашиваем информацию раз в минуту
			if (t > timeWait)
			{
				// GetActivationInfo resets t, so the next request comes timeWait seconds later.
				GetActivationInfo();
				return;
			}
			t += Time.deltaTime;
		}
	}

	void OnDestroy()
	{
		UDPConnection.Instance.OnDataRecieved.RemoveListener(ActivationEvent);
	}


	public void GetActivationInfo()
	{
		t = 0;
		if (PlayerPrefs.HasKey("ip"))
		{
			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#getactivation");
		}
		else
		{
			// Выводим окно ввода ip адреса
			MessageBox.ShowInput("Параметры", "Введите ip адресс песочницы\n(например192.168.0.1)", "", MessageBox.MessageBoxButtons.OkCancel,
				(ipstr) =>
				{
					Debug.Log("Set ip: " + ipstr);
					PlayerPrefs.SetString("ip", ipstr);
					// Retried once the address is stored. With Cancel nothing is stored, and the
					// next poll asks again.
					GetActivationInfo();
				}, null);
		}
	}

	public void SendRegistration()
	{
		if (PlayerPrefs.HasKey("ip"))
		{
			isGettedActivationInfo = false;
			timeWait = 60;
			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#registration|" + textField.text);
		}
		else
		{
			// Выводим окно ввода ip адреса
			MessageBox.ShowInput("Параметры", "Введите ip адресс песочницы\n(например192.168.0.1)", "", MessageBox.MessageBoxButtons.OkCancel,
				(ipstr) =>
				{
					Debug.Log("Set ip: " + ipstr);
					PlayerPrefs.SetString("ip", ipstr);
					SendRegistration();
				}, null);
		}
	}

	void CancelRegistration()
	{
		if (PlayerPrefs.HasKey("ip"))
		{
			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#cancelreg");
		}
		Application.Quit();
	}

	void ActivationEvent(string result)
	{
		if (result.StartsWith("#activation"))
		{
			isGettedActivationInfo = true;
			t = 0;
			// Only "ok" leaves this screen, replacing it with the menu prefab.
			if (result.After("|") == "ok")
			{
				// переход дальше
				GameObject.Instantiate(gameMenuPref);
				Destroy(gameObject);
			}
			else if (result.After("|") == "needactivation")
			{
				form.SetActive(true);
				refreshButton.SetActive(false);
			}
			else
			{
				Debug.LogWarning(result);
				// Retry shows the key form. Cancel sends "#cancelreg" when an address exists and
				// quits.
				MessageBox.Show(MessageBox.MessageBoxType.Error, result.AfterLast("|"), MessageBox.MessageBoxButtons.RetryCancel,
				()=> {
					form.SetActive(true);
					refreshButton.SetActive(false);
				},()=> {
					CancelRegistration();
				});
			}
		}
	}

	public void PasteFromClipboard()
	{
		textField.text = GUIUtility.systemCopyBuffer;
	}

	public void SetIP()
	{
		MessageBox.ShowInput("Параметры", "Введите ip адресс песочницы\n(например192.168.0.1)", 
			PlayerPrefs.HasKey("ip") ? PlayerPrefs.GetString("ip") : "",
			MessageBox.MessageBoxButtons.OkCancel,
			(ipstr) => {
				Debug.Log("Set ip: " + ipstr);
				// Only stores the address; the next request reads it from PlayerPrefs.
				PlayerPrefs.SetString("ip", ipstr);
			}, null);
	}
}
