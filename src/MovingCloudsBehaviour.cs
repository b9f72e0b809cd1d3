/*
 * Drifts the object to the right by a fixed step each frame, and when it passes endX it wraps back
 * to startX.
 */
using UnityEngine;

public class MovingCloudsBehaviour : MonoBehaviour {
    public float speed = 1.0f;
    public float startX = -10;
    public float endX = 10;
	
	// Update is called once per frame
	void Update () {
        // The step is per frame, not per second; for example, a speed of 1 moves 0.001 units each
        // frame.
        transform.position += new Vector3(speed * 0.001f, 0, 0);
        if (transform.position.x > endX)
        {
            transform.position = new Vector3(startX, transform.position.y, transform.position.z);
        }
        // A negative speed drifts left, and passing startX wraps the object to endX.
        if (transform.position.x < startX)
        {
            transform.position = new Vector3(endX, transform.position.y, transform.position.z);
        }
	}
}
