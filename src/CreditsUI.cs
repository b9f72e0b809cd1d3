/*
 * Each frame, Escape quits the application, and a mouse click plays a sound and loads the MainMenu
 * scene.
 */
using UnityEngine;

public class CreditsUI : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (Input.GetMouseButtonDown(0))
        {
            SFXManager.instance.Play(SFX.Move4);
            Application.LoadLevel("MainMenu");
        }
    }
}
