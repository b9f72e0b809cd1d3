/*
 * Respawns a tree from a hidden template. Start hides the template and calls Reset. Reset sets
 * every current piece falling and, after 0.2 seconds, adds a fresh copy of the template as a
 * child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RespawnTreeGroupBehaviour : MonoBehaviour {
    public GameObject respawnObject;
    public GameObject pinObject;

	// Use this for initialization
	void Start () {
        if (respawnObject == null)
        {
            Debug.LogError("No respawn object attached.");
        }
        // The template stays inactive and acts only as the source for copies.
        respawnObject.SetActive(false);
        Reset();
	}

    private void InitializeTree()
    {
        GameObject newObject = (GameObject)Instantiate(respawnObject, respawnObject.transform.position, transform.rotation);
        newObject.SetActive(true);
        newObject.transform.parent = gameObject.transform;
    }

    public void Reset()
    {
        List<GameObject> childrenToDelete = new List<GameObject>();
        // The loop starts at index 2, so the first two children are kept and every later child is
        // treated as a tree piece.
        for (int i = 2; i < transform.childCount; i++)
        {
            childrenToDelete.Add(transform.GetChild(i).gameObject);
        }
        foreach (GameObject child in childrenToDelete)
        {
            child.GetComponent<CuttableObjectBehaviour>().SetFalling(true);
        }

        // Restarting the coroutine means that several resets close together produce only one new
        // tree.
        StopCoroutine("DelayAndRestart");
        StartCoroutine("DelayAndRestart");
    }

    IEnumerator DelayAndRestart()
    {
        yield return new WaitForSeconds(0.2f);
        InitializeTree();  
    }
}
