/*
 * Removes its own game object half a second after it starts, using a delayed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine("DelayDestroy");
	}

    IEnumerator DelayDestroy ()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
