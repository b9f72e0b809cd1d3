/*
 * Each frame, rewrites this object's Text with the stage's collected flower count, out of 1 in a
 * tutorial stage and out of 3 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowOrigamiCount : MonoBehaviour
{
    void Update()
    {
        if (StageManager.instance.IsTutorial)
        {
            GetComponent<Text>().text = StageManager.instance.NumCollectedFlower + " / 1 ";
        }
        else
        {
            GetComponent<Text>().text = StageManager.instance.NumCollectedFlower + " / 3 ";
        }
    }
}
