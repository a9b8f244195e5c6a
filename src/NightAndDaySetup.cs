/*
 * Night-and-day panel whose slider value is streamed as "#game:setnd" in a MultSend session. The
 * session closes a second after the last change or when Close destroys the panel.
 */
using UnityEngine;

public class NightAndDaySetup : MonoBehaviour
{
	bool change = false;
	float t = 0;

	public void SetTopDepth(float value)
	{
		if (!change)
			UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));

		UDPConnection.MultSend("#game:setnd|" + value.ToString());
		change = true;
		t = 0;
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
