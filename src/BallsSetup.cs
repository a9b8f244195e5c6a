/*
 * Settings panel for the balls game that turns UI events into text commands sent with
 * UDPConnection to the address stored under the "ip" preference. Size changes from the slider go
 * through a MultSend session: the first change opens it, and Update closes it once a second passes
 * with no new value. Speed and border-time toggles send single messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallsSetup : MonoBehaviour
{
	bool change = false;
	float t = 0;

	public void StartGame()
	{
		UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:gamestart");
	}

	public void SetSize(float value)
	{
		if (!change)
			UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));

		UDPConnection.MultSend("#game:ballsize|" + value.ToString());
		// change marks an open session, and resetting t keeps it open while the slider is still
		// being dragged.
		change = true;
		t = 0;
	}

	public void SetSpeed(bool value)
	{
		if (value) {
			// Reads whichever toggle is on rather than the sender, so Toggle (2) sends 2 and an
			// unmatched name keeps 1.
			var active = System.Array.Find(transform.Find("GroupForms/ToggleSpeed/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			float v = 1;
			if (active.name == "Toggle (0)") // Медленнее
				v = 0.5f;
			else if (active.name == "Toggle (1)") // Норма
				v = 1;
			else if (active.name == "Toggle (2)") // Быстрее
				v = 2;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:ballspeed|" + v.ToString());
		}
	}

	public void BorderChangeColorTime(bool value)
	{
		if (value) {
			var active = System.Array.Find(transform.Find("GroupForms/ToggleBorderColor/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			float v = 1;
			if (active.name == "Toggle (0)")
				v = 15;
			else if (active.name == "Toggle (1)")
				v = 8;
			else if (active.name == "Toggle (2)")
				v = 5;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:ballbordertime|" + v.ToString());
		}
	}

	void OnDestroy()
	{
		// Closes a still-open session if the panel goes away before the one-second timeout.
		if (change) {
			change = false;
			UDPConnection.EndMultSend();
		}
	}

	void Update()
	{
		if (change) {
			if (t > 1) {
				change = false;
				t = 0;
				UDPConnection.EndMultSend();
				return;
			}
			t += Time.deltaTime;
		}
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
