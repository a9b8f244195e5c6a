/*
 * Returns to the scene named "Menu", replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetupWizard : MonoBehaviour
{
    public void LoadMenu() 
    {
        SceneManager.LoadScene("Menu");
    }
}
