/*
 * Sets up the time-of-year game. Month slider changes are batched over one open sender, which
 * Update closes after a second with no change, or which Close or OnDestroy closes early. Speed and
 * pause go out as single datagrams. The label is found by path on first use, so the child named
 * "GroupTimeOfYear/MounthText" must exist.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TimeOfYearSetup : MonoBehaviour
{
    string MSG = "#game:tdgametime";

    TextMeshProUGUI labelText;

    bool change;
    float t;

    public void SetMounth(float value)
    {
        if (labelText == null)
        {
            labelText = transform.Find("GroupTimeOfYear/MounthText").GetComponent<TextMeshProUGUI>();
        }

        labelText.text = "Месяц";

        // Only the first change of a burst opens the sender; later changes reuse it until the
        // burst ends.
        if (!change)
        {
            UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));
        }

        // Sent as the float's default text, so 3 sends "#game:timeyearstime|3".
        UDPConnection.MultSend("#game:timeyearstime|" + value.ToString());

        change = true;
        t = 0;
    }

    public void SetSpeed(bool value)
    {
        // Only the event that turns a toggle on sends, so a switch between speeds sends once.
        if (value)
        {
            var tg = System.Array.Find(transform.Find("GroupTimeOfYear/ToggleSpeeds/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn);

            float upValue = 0.05f;

            // Toggle (0) to Toggle (3) map to 0.02, 0.05, 0.1 and 0.2, and any other name keeps
            // 0.05.
            if (tg.gameObject.name == "Toggle (0)") upValue = .02f;
            else if (tg.gameObject.name == "Toggle (1)") upValue = .05f;
            else if (tg.gameObject.name == "Toggle (2)") upValue = .1f;
            else if (tg.gameObject.name == "Toggle (3)") upValue = .2f;

            UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:timeyearsspeed|" + upValue.ToString());
        }
    }

    public void Pause(bool value)
    {
        // bool.ToString gives "True" or "False".
        UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:timeyearspause|" + value.ToString());
    }

    public void Close()
    {
        if (change)
        {
            // Clearing change first stops OnDestroy, which follows Destroy, from ending the burst
            // again.
            change = false;
            UDPConnection.EndMultSend();
        }

        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        if (change)
        {
            change = false;
            UDPConnection.EndMultSend();
        }
    }

    private void Update()
    {
        if (change)
        {
            // t resets on every month change, so the sender closes one second after the last one.
            if (t > 1)
            {
                change = false;
                t = 0;

                UDPConnection.EndMultSend();
            }
            else
            {
                t += Time.deltaTime;
            }
        }
    }
}
