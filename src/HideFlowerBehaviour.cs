using UnityEngine;

public class HideFlowerBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    // Kept only when the flower total equals 28.
	    if (Prefs.TotalFlowers != 28)
        {
            Destroy(gameObject);
        }
	}
}
