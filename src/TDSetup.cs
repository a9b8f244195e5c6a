/*
 * Sets up one game's time, enemy damage and difficulty. Slider changes for time and damage share
 * one open sender: the first change opens it, each change resets the one-second timer t, and
 * Update closes it after a second with no change, while Close and OnDestroy close it early.
 * Difficulty and start go out as single datagrams. Text fields are found by path on first use, so
 * the panel's child hierarchy must keep those names.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TDSetup : MonoBehaviour
{
    TextMeshProUGUI speedText;
    TextMeshProUGUI damageText;

    bool change;
    float t;

    public void SetGameTime(float value)
    {
        if (speedText == null)
        {
            speedText = transform.Find("GroupTD/SpeedText").GetComponent<TextMeshProUGUI>();
        }

        // Maps the slider to seconds at 120 per unit: 0.5 gives 60 and 1.25 gives 150, and the
        // cast truncates.
        int newValue = (int)(60 * (value / .5f));

        speedText.text = "Время игры " + newValue.ToString() + " сек.";

        // Only the first change of a burst opens the sender; later changes reuse it.
        if (!change) 
        {
            UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));
        }

        UDPConnection.MultSend("#game:tdgametime|" + newValue.ToString());

        change = true;
        t = 0;
    }

    public void SetDamage(float value)
    {
        if (damageText == null)
        {
            damageText = transform.Find("GroupTD/DamageText").GetComponent<TextMeshProUGUI>();
        }

        damageText.text = "Наносимый урон противником " + value.ToString("0.0") + " ед.";

        if (!change) 
        {
            UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));
        }
        // Sent with the default ToString, so it may carry more digits than the one-decimal label
        // shows.
        UDPConnection.MultSend("#game:tdstartdamage|" + value.ToString());

        change = true;
        t = 0;
    }

    /// <summary>
    /// Only the event that turns a toggle on sends, so switching options sends once instead of
    /// twice.
    /// </summary>
    public void SetDifficlity(bool value)
    {
        if (value)
        {
            var tg = System.Array.Find(transform.Find("GroupTD/ToggleDifficlity/ToggleGroup").GetComponentsInChildren<Toggle>(), val => val.isOn);

            float upValue = .5f;

            // The names map to 0.3, 0.5 and 1, and any other name keeps 0.5.
            if (tg.gameObject.name == "Toggle (0)") upValue = .3f;
            else if (tg.gameObject.name == "Toggle (1)") upValue = .5f;
            else if (tg.gameObject.name == "Toggle (2)") upValue = 1f;

            // The overload that takes an ip builds a fresh endpoint from the stored ip on every
            // call.
            UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:tddifficly|" + upValue.ToString());
        }
    }

    public void StartGame()
    {
        UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:tdstart");
    }

    public void Close()
    {
        if (change)
        {
            // Clearing change before ending keeps OnDestroy, which runs after Destroy, from ending
            // the burst a second time.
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
            // Because t resets on each change, this fires one second after the last change.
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
