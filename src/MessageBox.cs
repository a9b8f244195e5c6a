using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal dialog built from the "MessageBox" resource; it destroys itself after either button is
/// pressed.
/// </summary>
public class MessageBox : MonoBehaviour
{
	public enum MessageBoxType
	{
		Error,
		Warning,
		Info
	}

	public enum MessageBoxButtons
	{
		OkCancel,
		YesNo,
		RetryCancel
	}

	System.Action OnOk;
	System.Action<string> OnOkInput;
	System.Action OnCancel;

	public static void Show(MessageBoxType type, string message, MessageBoxButtons buttons, System.Action onOK = null, System.Action onCancel = null)
	{
		// Each call creates a new dialog, so two calls show two stacked dialogs.
		var go = (GameObject)Instantiate(Resources.Load<GameObject>("MessageBox"));
		MessageBox f = go.GetComponent<MessageBox>();
		Image img1 = go.transform.Find("MessageBoxError/Form/ErrorIcon").GetComponent<Image>();
		Image img2 = go.transform.Find("MessageBoxError/Form/WarningIcon").GetComponent<Image>();
		Text text1 = go.transform.Find("MessageBoxError/Form/Text").GetComponent<Text>();
		Text textMessage = go.transform.Find("MessageBoxError/Form/MessageText").GetComponent<Text>();
		Text txt1 = go.transform.Find("MessageBoxError/Form/RepeatButton/Text").GetComponent<Text>();
		Text txt2 = go.transform.Find("MessageBoxError/Form/ExitButton/Text").GetComponent<Text>();
		// Установка вида MessageBox и текста
		switch (type) {
			case MessageBoxType.Error:
				text1.text = "Error";
				img2.gameObject.SetActive(false);
				break;
			case MessageBoxType.Warning:
				text1.text = "Warning";
				img1.gameObject.SetActive(false);
				break;
			case MessageBoxType.Info:
				text1.text = "Info";
				img1.gameObject.SetActive(false);
				img2.gameObject.SetActive(false);
				break;
		}
		textMessage.text = message;
		// Установка кнопок и их текста
		switch (buttons) {
			case MessageBoxButtons.OkCancel:
				txt1.text = "OK";
				txt2.text = "Cancel";
				break;
			case MessageBoxButtons.YesNo:
				txt1.text = "Yes";
				txt2.text = "No";
				break;
			case MessageBoxButtons.RetryCancel:
				txt1.text = "Retry";
				txt2.text = "Cancel";
				break;
		}
		f.OnOk = onOK;
		f.OnCancel = onCancel;
		// The plain form and the input form share one prefab; only the form used here is turned
		// on.
		go.transform.Find("MessageBoxError/Form").gameObject.SetActive(true);
	}

	public static void ShowInput(string title, string message, string inputValue, MessageBoxButtons buttons, System.Action<string> onOK, System.Action onCancel)
	{
		var go = (GameObject)Instantiate(Resources.Load<GameObject>("MessageBox"));
		MessageBox f = go.GetComponent<MessageBox>();
		Image img1 = go.transform.Find("MessageBoxError/InputForm/ErrorIcon").GetComponent<Image>();
		Image img2 = go.transform.Find("MessageBoxError/InputForm/WarningIcon").GetComponent<Image>();
		Text text1 = go.transform.Find("MessageBoxError/InputForm/Text").GetComponent<Text>();
		Text textMessage = go.transform.Find("MessageBoxError/InputForm/MessageText").GetComponent<Text>();
		Text txt1 = go.transform.Find("MessageBoxError/InputForm/RepeatButton/Text").GetComponent<Text>();
		Text txt2 = go.transform.Find("MessageBoxError/InputForm/ExitButton/Text").GetComponent<Text>();
		// Установка вида MessageBox и текста
		text1.text = title;
		var input = go.transform.Find("MessageBoxError/InputForm/InputField").GetComponent<InputField>();
		input.text = inputValue;
		// Скрываем иконки
		img1.gameObject.SetActive(false);
		img2.gameObject.SetActive(false);

		textMessage.text = message;
		// Установка кнопок и их текста
		switch (buttons) {
			case MessageBoxButtons.OkCancel:
				txt1.text = "OK";
				txt2.text = "Cancel";
				break;
			case MessageBoxButtons.YesNo:
				txt1.text = "Yes";
				txt2.text = "No";
				break;
			case MessageBoxButtons.RetryCancel:
				txt1.text = "Retry";
				txt2.text = "Cancel";
				break;
		}
		f.OnOkInput = onOK;
		f.OnCancel = onCancel;
		go.transform.Find("MessageBoxError/InputForm").gameObject.SetActive(true);
	}

	public void OkClick()
	{
		// Если OK нажат - выполняем делегат
		if (OnOk != null) {
			OnOk();
		}
		if (OnOkInput != null)
			OnOkInput(transform.Find("MessageBoxError/InputForm/InputField").GetComponent<InputField>().text);
		// И уничтожаем MessageBox
		OnOk = null;
		OnOkInput = null;
		Destroy(gameObject);
	}

	public void OkCancel()
	{
		if (OnCancel != null) {
			OnCancel();
		}
		OnCancel = null;
		Destroy(gameObject);
	}
}
