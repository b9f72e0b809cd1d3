using UnityEngine;

/// <summary>
/// Moves play on from a finished stage. instance is assigned in Start, like StageManager's.
/// </summary>
public class StageNavigationManager : MonoBehaviour {

    public static StageNavigationManager instance;

    void Start () {
        instance = this;
    }

    /// <summary>
    /// Banks this stage's flowers into the saved total, then loads the next scene by build index. After
    /// the last stage that is the Ending.
    /// </summary>
    public void NextStage()
    {
        Prefs.TotalFlowers += StageManager.instance.NumCollectedFlower;
        SFXManager.instance.Play(SFX.StageComplete);
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
