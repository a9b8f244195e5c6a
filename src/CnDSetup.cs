/*
 * Panel for the CnD game whose slider sets the game time in seconds. The value is shown on a label
 * and streamed through a MultSend session, which Update closes a second after the last change and
 * Close ends on exit.
 */
using UnityEngine;
using TMPro;

public class CnDSetup : MonoBehaviour
{
	TextMeshProUGUI labelText;
	bool change = false;
	float t = 0;

	public void SetGameTime(float value)
	{
		if (labelText == null)
			labelText = transform.Find("GroupCnD/SpeedText").GetComponent<TextMeshProUGUI>();

		// Slider 0.5 gives 60 seconds, 1 gives 120 and 0.25 gives 30; the cast truncates.
		int v = (int)(60f * (value / 0.5f));
		labelText.text = "Скорость игры " + v.ToString() + " сек";

		if (!change)
			UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));

		UDPConnection.MultSend("#game:cndgametime|" + v.ToString());
		change = true;
		t = 0;
	}

	public void StartGame()
	{
		UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:cndstart");
	}

	public void Close()
	{
		if (change)
			UDPConnection.EndMultSend();

		Destroy(gameObject);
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
}
