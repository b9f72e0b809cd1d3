/*
 * Reloads the current scene, which restarts the stage from scratch.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {
    public void ResetStage()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
