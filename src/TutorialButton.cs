/*
 * Loads the scene that follows the current one in build order.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {
    public void NextStage()
    {
        Application.LoadLevel(Application.loadedLevel+1);
    }
}
