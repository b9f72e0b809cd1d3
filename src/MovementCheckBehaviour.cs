/*
 * Tracks which trigger contacts overlap this area and shows the result in colour: green when the
 * area is touching at least one object that is not Uncuttable, and red otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovementCheckBehaviour : MonoBehaviour {
    /// <summary>
    /// This list holds every object currently overlapping the area, apart from those tagged
    /// IgnorePlayerMovement.
    /// </summary>
    List<GameObject> contains = new List<GameObject>();

    public bool CanMove
    {
        get
        {
            int numGoodCuts = 0;
            foreach (GameObject obj in contains)
            {
                // Objects destroyed while still listed compare as false, so they are skipped and
                // do not count.
                if (obj && obj.layer != LayerMask.NameToLayer("Uncuttable"))
                {
                    numGoodCuts++;
                }
            }
            return numGoodCuts > 0;
        }
    }
    void Update()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (CanMove)
        {
            renderer.color = Color.green;
        }
        else
        {
            renderer.color = Color.red;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag != "IgnorePlayerMovement")
        {
            // Each enter adds an entry and each exit removes a single matching entry.
            contains.Add(other.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag != "IgnorePlayerMovement")
        {
            contains.Remove(other.gameObject);
        }
    }
}
