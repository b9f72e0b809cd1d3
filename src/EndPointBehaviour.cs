/*
 * Turns on cutting when the level starts. When the player reaches this point, it freezes the
 * player and the cutting controls and then moves to the next stage.
 */
using UnityEngine;

public class EndPointBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
        if (StageManager.instance)
        {
            // The check guards against a missing StageManager instance, whereas the trigger
            // handler below uses it without checking.
            StageManager.instance.GetComponent<CutController>().enabled = true;
        }
	}

    void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.tag == "Player")
        {
            other.GetComponent<PlayerController>().enabled = false;
            StageManager.instance.GetComponent<CutController>().enabled = false;
            StageNavigationManager.instance.NextStage();
        }
    }
}
