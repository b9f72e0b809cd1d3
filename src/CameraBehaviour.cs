/*
 * Keeps a 2D camera on a target and inside a stage rectangle. Each frame Update moves the camera
 * toward followTarget, either easing or snapping, and never changes its z. ConstrainToBorder then
 * pulls the orthographic view back inside the rectangle given by stageBorder's position and scale.
 * A missing stageBorder is logged in Start and skips only the clamping.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public GameObject stageBorder;
    public GameObject followTarget;
    public CameraFollowMode followMode;
	// Use this for initialization
	void Start () {
        if (stageBorder == null)
        {
            Debug.LogError("Link a Stage Border to Camera, in Stage Manager.");
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (followTarget != null)
        {
            switch (followMode)
            {
                case CameraFollowMode.Smooth:
                    // Only a tenth of the remaining x/y gap is closed per frame; for example, a
                    // target 5 units away moves the camera 0.5 this frame and then 0.45 the next.
                    Vector3 dif = followTarget.transform.position - transform.position;
                    dif.z = 0;
                    float smoothness = 0.1f;
                    dif *= smoothness;
                    transform.position = transform.position + dif;
                    break;
                case CameraFollowMode.Snap:
                    Vector3 pos = followTarget.transform.position;
                    // The target's x and y are used, but the camera keeps its own depth so it
                    // stays in front of the scene.
                    pos.z = transform.position.z;
                    transform.position = pos;
                    break;
            }
        }
        if (stageBorder == null)
        {
            return;
        }
        ConstrainToBorder();
	}

    void ConstrainToBorder()
    {
        //get individual points
        float cameraHalfHeight = GetComponent<Camera>().orthographicSize;
        // Half width equals aspect times orthographicSize; for example, size 5 at aspect 16/9
        // gives a half width of about 8.89.
        float cameraHalfWidth = GetComponent<Camera>().aspect * cameraHalfHeight;
        // The stage edges are the border's position plus or minus half its localScale, so the
        // border object's scale sets the stage size.
        float stageLeft = stageBorder.transform.position.x - stageBorder.transform.localScale.x / 2;
        float stageRight = stageBorder.transform.position.x + stageBorder.transform.localScale.x / 2;
        float stageBottom = stageBorder.transform.position.y - stageBorder.transform.localScale.y / 2;
        float stageTop = stageBorder.transform.position.y + stageBorder.transform.localScale.y / 2;

        float cameraLeft = transform.position.x - cameraHalfWidth;
        float cameraRight = transform.position.x + cameraHalfWidth;
        float cameraBottom = transform.position.y - cameraHalfHeight;
        float cameraTop = transform.position.y + cameraHalfHeight;

        //check x
        if (cameraRight - cameraLeft > stageRight - stageLeft)
        {
            // If the view is wider than the stage it cannot fit, so it is centred on the stage
            // instead of pushed against one edge.
            Vector3 newPos = transform.position;
            newPos.x = (stageLeft + stageRight) / 2;
            transform.position = newPos;
        }
        else if (cameraLeft < stageLeft)
        {
            // This shifts right by exactly the overshoot; for example, with the left view edge at
            // -12 and the stage edge at -10, it moves by 2.
            transform.position += new Vector3(stageLeft - cameraLeft, 0, 0);
        }
        else if (cameraRight > stageRight)
        {
            transform.position += new Vector3(stageRight - cameraRight, 0, 0);
        }

        //check y
        if (cameraTop - cameraBottom > stageTop - stageBottom)
        {
            // The same rule is applied vertically and on its own, so the two axes are clamped
            // separately.
            Vector3 newPos = transform.position;
            newPos.y = (stageBottom + stageTop) / 2;
            transform.position = newPos;
        }
        else if (cameraBottom < stageBottom)
        {
            transform.position += new Vector3(0, stageBottom - cameraBottom, 0);
        }
        else if (cameraTop > stageTop)
        {
            transform.position += new Vector3(0, stageTop - cameraTop, 0);
        }
    }
}
