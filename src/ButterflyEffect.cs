using UnityEngine;

public class ButterflyEffect : MonoBehaviour {

    public SplineInterpolator path;

    // Update is called once per frame
    void Update () {
        // Samples the spline at Time.time, which counts from game start, not from when this object
        // appeared.
        transform.position = path.GetHermiteAtTime(Time.time);
    }
}
