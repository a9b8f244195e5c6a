/*
 * Dialog built from the "MessageBox" prefab in Resources, in two variants: Show fills the message
 * form and ShowInput fills the form with a text field. Each static method instantiates a new copy
 * and sets its title, icons, message and button captions. It then stores the callbacks on that
 * copy's component and activates the form. OkClick and OkCancel run the stored callbacks and
 * destroy the copy.
 */
using UnityEngine;
using UnityEngine.UI;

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

	/// <summary>
	/// Set by Show, while ShowInput sets OnOkInput instead, so on one copy at most one of the two
	/// is non-null.
	/// </summary>
	System.Action OnOk;
	System.Action<string> OnOkInput;
	System.Action OnCancel;

	/// <summary>
	/// onOK is run by OkClick whatever its caption, such as Retry for RetryCancel, and onCancel by
	/// OkCancel; both may be null.
	/// </summary>
	public static void Show(MessageBoxType type, string message, MessageBoxButtons buttons, System.Action onOK = null, System.Action onCancel = null)
	{
		var go = Instantiate(Resources.Load<GameObject>("MessageBox"));
		MessageBox messageBox = go.GetComponent<MessageBox>();
		Image errorIcon = go.transform.Find("MessageBoxError/Form/ErrorIcon").GetComponent<Image>();
		Image warningIcon = go.transform.Find("MessageBoxError/Form/WarningIcon").GetComponent<Image>();
		Text titleText = go.transform.Find("MessageBoxError/Form/Text").GetComponent<Text>();
		Text textMessage = go.transform.Find("MessageBoxError/Form/MessageText").GetComponent<Text>();
		Text okButtonText = go.transform.Find("MessageBoxError/Form/RepeatButton/Text").GetComponent<Text>();
		Text cancelButtonText = go.transform.Find("MessageBoxError/Form/ExitButton/Text").GetComponent<Text>();
		// Установка вида MessageBox и текста
		switch (type) {
			case MessageBoxType.Error:
				titleText.text = "Error";
				warningIcon.gameObject.SetActive(false);
				break;
			case MessageBoxType.Warning:
				titleText.text = "Warning";
				errorIcon.gameObject.SetActive(false);
				break;
			case MessageBoxType.Info:
				titleText.text = "Info";
				errorIcon.gameObject.SetActive(false);
				warningIcon.gameObject.SetActive(false);
				break;
		}
		textMessage.text = message;
		// Установка кнопок и их текста
		switch (buttons) {
			case MessageBoxButtons.OkCancel:
				okButtonText.text = "OK";
				cancelButtonText.text = "Cancel";
				break;
			case MessageBoxButtons.YesNo:
				okButtonText.text = "Yes";
				cancelButtonText.text = "No";
				break;
			case MessageBoxButtons.RetryCancel:
				okButtonText.text = "Retry";
				cancelButtonText.text = "Cancel";
				break;
		}
		messageBox.OnOk = onOK;
		messageBox.OnCancel = onCancel;
		go.transform.Find("MessageBoxError/Form").gameObject.SetActive(true);
	}

	/// <summary>
	/// inputValue prefills the field, such as the stored address when editing it. The title is free
	/// text rather than a type.
	/// </summary>
	public static void ShowInput(string title, string message, string inputValue, MessageBoxButtons buttons, System.Action<string> onOK, System.Action onCancel)
	{
		var go = Instantiate(Resources.Load<GameObject>("MessageBox"));
		MessageBox messageBox = go.GetComponent<MessageBox>();
		Image errorIcon = go.transform.Find("MessageBoxError/InputForm/ErrorIcon").GetComponent<Image>();
		Image warningIcon = go.transform.Find("MessageBoxError/InputForm/WarningIcon").GetComponent<Image>();
		Text titleText = go.transform.Find("MessageBoxError/InputForm/Text").GetComponent<Text>();
		Text textMessage = go.transform.Find("MessageBoxError/InputForm/MessageText").GetComponent<Text>();
		Text okButtonText = go.transform.Find("MessageBoxError/InputForm/RepeatButton/Text").GetComponent<Text>();
		Text cancelButtonText = go.transform.Find("MessageBoxError/InputForm/ExitButton/Text").GetComponent<Text>();
		// Установка вида MessageBox и текста
		titleText.text = title;
		var input = go.transform.Find("MessageBoxError/InputForm/InputField").GetComponent<InputField>();
		input.text = inputValue;
		// Скрываем иконки
		errorIcon.gameObject.SetActive(false);
		warningIcon.gameObject.SetActive(false);

		textMessage.text = message;
		// Установка кнопок и их текста
		switch (buttons) {
			case MessageBoxButtons.OkCancel:
				okButtonText.text = "OK";
				cancelButtonText.text = "Cancel";
				break;
			case MessageBoxButtons.YesNo:
				okButtonText.text = "Yes";
				cancelButtonText.text = "No";
				break;
			case MessageBoxButtons.RetryCancel:
				okButtonText.text = "Retry";
				cancelButtonText.text = "Cancel";
				break;
		}
		// OnOk stays null here, so OkClick passes the field's text to onOK.
		messageBox.OnOkInput = onOK;
		messageBox.OnCancel = onCancel;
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
		// Cleared for the same reason as in OkClick.
		OnCancel = null;
		Destroy(gameObject);
	}
}
