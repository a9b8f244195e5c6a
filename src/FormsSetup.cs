/*
 * Sends a next-shape command to the stored address; Close destroys the panel.
 */
using UnityEngine;

public class FormsSetup : MonoBehaviour
{
    public void NextForm()
	{
		UDPConnection.Send(PlayerPrefs.GetString("ip"), "#game:nextshape");
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
