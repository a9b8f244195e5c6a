/*
 * Sends grid depth changes over a held-open sender. The first change in a burst opens the sender,
 * every change sends "#game:gridsz|value|value/1.071", and Update closes the sender once more than
 * one second passes with no new change. Close ends an open burst before destroying the panel.
 */
using UnityEngine;

public class SizeGridSetup : MonoBehaviour
{
    bool change;
    float t;

    public void SetTopDepth(float value)
    {
        if (!change)
        {
            UDPConnection.BeginMultSend(PlayerPrefs.GetString("ip"));
        }

        // 10.71 gives 10.
        var val = value / 1.071f;

        UDPConnection.MultSend("#game:gridsz|" + value.ToString() + "|" + val.ToString());

        change = true;
        // Resetting t on each change lets Update wait a full second after the last change, not the
        // first.
        t = 0;
    }

    public void Close()
    {
        if (change) 
        {
            UDPConnection.EndMultSend();
        }

        Destroy(this.gameObject);
    }

    private void Update() 
    {
        if (change)
        {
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
