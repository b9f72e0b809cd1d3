using UnityEngine;

/// <summary>
/// A hint box or prompt. Open shows its object and Close hides it; a box that should start hidden is
/// left inactive in the scene.
/// </summary>
public class TutorialBox : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
