/*
 * Frost settings panel. On its true event, the toggle that is on picks a frost speed, which is
 * sent to the stored address.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FrostSetup : MonoBehaviour
{
	public void SetSpeed(bool value)
	{
		if (value) {
			var active = Array.Find(transform.Find("GroupFrost/ToggleSpeeds/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn).gameObject;

			// 0.05 is kept when no name matches; Toggle (0) sends 0.02 and Toggle (3) sends 0.2.
			float v = 0.05f;
			if (active.name == "Toggle (0)") // Слабый
				v = 0.02f;
			else if (active.name == "Toggle (1)") // Норма
				v = 0.05f;
			else if (active.name == "Toggle (2)") // Сильный
				v = 0.1f;
			else if (active.name == "Toggle (3)") // Очень сильный
				v = 0.2f;

			UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:frostspeed|" + v.ToString());
		}
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
