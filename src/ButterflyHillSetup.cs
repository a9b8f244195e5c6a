/*
 * Settings panel for the butterfly hill game that sends monster speed, monster count and
 * spawn-point count as "#game:" commands to the stored address. Each setter finds which toggle in
 * its group is on, maps its name to a number and sends one message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButterflyHillSetup : MonoBehaviour
{
	float t = 0;

	public void StartGame()
	{
		UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:gamestart");
	}

	public void SetSpeed(bool value)
	{
		// Only the call with true goes on, so switching a toggle group sends once, for the newly
		// selected option.
		if (value) {
			var active = System.Array.Find(transform.Find("GroupForms/ToggleSpeed/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			float v = 4;
			if (active.name == "Toggle (0)")
				v = 2;
			else if (active.name == "Toggle (1)")
				v = 4;
			else if (active.name == "Toggle (2)")
				v = 6;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:btfhllmonstspeed|" + v.ToString());
		}
	}

	public void SetCount(bool value)
	{
		if (value) {
			var active = System.Array.Find(transform.Find("GroupForms/ToggleCount/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			// 4 is kept if no name matches; otherwise Toggle (n) gives 2(n+1), so Toggle (3) sends
			// 8.
			float v = 4;
			if (active.name == "Toggle (0)")
				v = 2;
			else if (active.name == "Toggle (1)")
				v = 4;
			else if (active.name == "Toggle (2)")
				v = 6;
			else if (active.name == "Toggle (3)")
				v = 8;
			else if (active.name == "Toggle (4)")
				v = 10;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:btfhllmonstcount|" + v.ToString());
		}
	}

	public void SetPointsCount(bool value)
	{
		if (value) {
			var active = System.Array.Find(transform.Find("GroupForms/TogglePointCount/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			// Toggle (n) gives n+1 points, from 1 to 5, with 2 as the fallback.
			float v = 2;
			if (active.name == "Toggle (0)")
				v = 1;
			else if (active.name == "Toggle (1)")
				v = 2;
			else if (active.name == "Toggle (2)")
				v = 3;
			else if (active.name == "Toggle (3)")
				v = 4;
			else if (active.name == "Toggle (4)")
				v = 5;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:btfhllmonstspawnpts|" + v.ToString());
		}
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
