/*
 * Draws the cut guide: this object's sprite marks the start, endObject marks the end, and
 * lineSegment is stretched and turned to join them. CutController sets both points through
 * SetPositions on each held frame, which also shows the sprites. While the button is held, Update
 * places the pieces; after release it hides them and moves the stored points to z = -100 until the
 * next SetPositions.
 */
using UnityEngine;

public class CutTrailEffect : MonoBehaviour {

    public GameObject lineSegment;
    public GameObject endObject;

    private Vector3 startPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;

    public float lineZPosition = -2.0f;

    // Update is called once per frame
    void Update () {
		if (Input.GetMouseButton(0)) {
            Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mouseWorldPos.z = -1.0f;

            transform.position = startPosition;
            endObject.transform.position = endPosition;

            Vector3 lineVec = endPosition - startPosition;
            Vector3 lineMid = startPosition + (lineVec * 0.5f);
            // The segment sits 0.01 below the start point's z.
            lineMid.z = startPosition.z - 0.01f;

            lineSegment.transform.position = lineMid;

            Vector3 scale = lineSegment.transform.localScale;
            // The segment's x scale is the line length, for example 3 for a line from (0,0) to
            // (3,0).
            scale.x = lineVec.magnitude;

            lineSegment.transform.localScale = scale;

            lineVec.Normalize();

            float angle = Mathf.Atan2(lineVec.y, lineVec.x);

            // Example: a line at 0.785 rad is rotated 45°.
            Vector3 euler = new Vector3(0, 0, Mathf.Rad2Deg * angle);
            lineSegment.transform.localRotation = Quaternion.Euler(euler);
        } else {
            GetComponent<SpriteRenderer>().enabled = false;
            lineSegment.GetComponent<SpriteRenderer>().enabled = false;
            endObject.GetComponent<SpriteRenderer>().enabled = false;

            // Both points are moved to z = -100 until the next SetPositions.
            startPosition = new Vector3(0.0f, 0.0f, -100.0f);
            endPosition = new Vector3(0.0f, 0.0f, -100.0f);
        }
    }

    /// <summary>
    /// Hides the three sprites but keeps the stored points; Update places them again on the next
    /// held frame.
    /// </summary>
    public void ClearPosition() {
        GetComponent<SpriteRenderer>().enabled = false;
        lineSegment.GetComponent<SpriteRenderer>().enabled = false;
        endObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void SetPositions(Vector3 start, Vector3 end) {
        // Both ends are put at lineZPosition, -2 by default, whatever z the caller passed.
        start.z = lineZPosition;
        end.z = lineZPosition;

        startPosition = start;
        endPosition = end;

        GetComponent<SpriteRenderer>().enabled = true;
        lineSegment.GetComponent<SpriteRenderer>().enabled = true;
        endObject.GetComponent<SpriteRenderer>().enabled = true;
    }
}
