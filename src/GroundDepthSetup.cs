/*
 * Ground panel with two sliders, water depth and top depth, whose changes are sent as one
 * "#game:water" message carrying both values. Messages go through a MultSend session opened by the
 * first change and closed a second after the last one, or on Close.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GroundDepthSetup : MonoBehaviour
{
	TextMeshProUGUI waterText;
	TextMeshProUGUI topText;
	bool change = false;
	float t = 0;
	Slider waterSlider;
	Slider topSlider;

	public void SetWaterDepth(float value)
	{
		if (waterText == null)
			waterText = transform.Find("GroupGround/WaterText").GetComponent<TextMeshProUGUI>();
		if (waterSlider == null)
			waterSlider = transform.Find("GroupGround/WaterSlider").GetComponent<Slider>();
		if (topSlider == null)
			topSlider = transform.Find("GroupGround/TopSlider").GetComponent<Slider>();

		if (!change)
			UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));

		// Each message holds both depths: the changed one comes from the argument and the other is
		// read from its slider, so water 2 with top 5 sends "#game:water|2|5".
		UDPConnection.MultSend("#game:water|" + value.ToString() + "|" + topSlider.value.ToString());
		change = true;
		t = 0;
	}

	public void SetTopDepth(float value)
	{
		if (topText == null)
			topText = transform.Find("GroupGround/TopText").GetComponent<TextMeshProUGUI>();
		if (waterSlider == null)
			waterSlider = transform.Find("GroupGround/WaterSlider").GetComponent<Slider>();
		if (topSlider == null)
			topSlider = transform.Find("GroupGround/TopSlider").GetComponent<Slider>();

		if (!change)
			UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));

		UDPConnection.MultSend("#game:water|" + waterSlider.value.ToString() + "|" + value.ToString());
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
