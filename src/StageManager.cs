/*
 * Records which of a stage's three flowers have been collected, and is reached through a static
 * instance set in Start.
 */
using UnityEngine;

public class StageManager : MonoBehaviour {

    public static StageManager instance;
    
    public bool tutorial;
    public bool IsTutorial {
        get { return tutorial; }
    }

    /// <summary>
    /// Three slots, all reset to false in Start.
    /// </summary>
    private bool[] collectedFlowers = new bool[3];

    public int NumCollectedFlower {
        get {
            int count = 0;
            if (collectedFlowers[0])
                count++;
            if (collectedFlowers[1])
                count++;
            if (collectedFlowers[2])
                count++;

            return count;
        }
    }

    /// <summary>
    /// flowerIndex must be 0, 1 or 2; any other value is out of range for the array.
    /// </summary>
    public bool DidCollect (int flowerIndex) {
        return collectedFlowers[flowerIndex];
    }
    
    // Use this for initialization
    void Start () {
        // instance is set in Start, not Awake, and each StageManager that starts replaces the
        // previous one.
        instance = this;

        collectedFlowers[0] = false;
        collectedFlowers[1] = false;
        collectedFlowers[2] = false;
        
    }
	
	/// <summary>
	/// The flower is identified by its collected-sound value: OrigamiCollected3 marks slot 0,
	/// OrigamiCollected2 slot 1 and OrigamiCollected1 slot 2. Other values change nothing, and
	/// collecting the same flower again leaves NumCollectedFlower unchanged.
	/// </summary>
	public void CollectOrigami (SFX flowerID)
    {
        if (flowerID == SFX.OrigamiCollected3)
            collectedFlowers[0] = true;
        if (flowerID == SFX.OrigamiCollected2)
            collectedFlowers[1] = true;
        if (flowerID == SFX.OrigamiCollected1)
            collectedFlowers[2] = true;
    }

}
