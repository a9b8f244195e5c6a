/*
 * Startup controller that makes sure a sandbox address is stored before showing the registration
 * screen. Without one it asks for the address first, and Cancel leaves no screen open.
 */
using UnityEngine;

public class MainController : MonoBehaviour
{
	public GameObject RegistrationScreenPref;
	public GameObject MenuScreenPref;
	private GameObject currentGO;

	void Start()
	{
		if (!PlayerPrefs.HasKey("ip")) {
			MessageBox.ShowInput("Параметры", "Введите ip адресс песочницы\n(например192.168.0.1)", "", MessageBox.MessageBoxButtons.OkCancel,
				(ipstr) => {
					Debug.Log("Set ip: " + ipstr);
					PlayerPrefs.SetString("ip", ipstr);

					if (currentGO != null)
						Destroy(currentGO);

					currentGO = Instantiate(RegistrationScreenPref);
				}, null);
		} else {
			if (currentGO != null)
				Destroy(currentGO);

			currentGO = Instantiate(RegistrationScreenPref);
		}
	}
}
