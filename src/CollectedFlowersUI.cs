/*
 * At start, shows the saved flower total out of 28, or blank text when the total is not positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectedFlowersUI : MonoBehaviour
{
    void Start()
    {
        if (Prefs.TotalFlowers > 0) {
            GetComponent<Text>().text = Prefs.TotalFlowers + "/28 Flowers Collected";
        }
        else {
            GetComponent<Text>().text = string.Empty;
        }
    }
}
