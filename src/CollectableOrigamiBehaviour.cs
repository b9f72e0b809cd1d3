/*
 * When the player touches this pickup, it plays its sound, reports it to the stage manager,
 * triggers the player's happy animation, and then removes itself.
 */
using UnityEngine;

public class CollectableOrigamiBehaviour : MonoBehaviour {
    public SFX FlowerSound;

    void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.tag == "Player")
        {
            SFXManager.instance.Play(FlowerSound);
            StageManager.instance.CollectOrigami(FlowerSound);
            other.GetComponent<PlayerController>().PlayHappyAnimation();
            Destroy(gameObject);
        }
    }
}
