using UnityEngine;

/// <summary>
/// Destroys cut pieces once they leave the stage area.
/// </summary>
public class StageBorderBehaviour : MonoBehaviour 
{     
    void OnTriggerExit2D(Collider2D other) 
    {
        GameObject instance = other.gameObject;
        int cuttableLayer = LayerMask.NameToLayer("Cuttable");
        int uncuttableLayer = LayerMask.NameToLayer("Uncuttable");
        // Only pieces on the Cuttable or Uncuttable layer are removed, so the player and other
        // objects survive leaving the border.
        if (instance.layer == cuttableLayer || instance.layer == uncuttableLayer)
        {
            Destroy(instance);
        }
    }
}
