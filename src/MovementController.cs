/*
 * Sends the player to the clicked point when the button is released within 0.15 seconds of the
 * press, using the screen point recorded at the press.
 */
using UnityEngine;

public class MovementController : MonoBehaviour {

    public PlayerController player;

    private float touchStart;
    private float touchDuration;
    private Vector2 touchPosition = Vector2.zero;

    // Update is called once per frame
    void Update () {

        if (Input.GetMouseButtonDown(0)) {
            touchPosition = Input.mousePosition;
            touchStart = Time.time;
        } else if (Input.GetMouseButtonUp(0)) {
            touchDuration = Time.time - touchStart;

            // Example: a press at 1.00 s and a release at 1.10 s gives 0.10, which counts as a
            // tap; 0.20 would not move the player.
            if (touchDuration < 0.15f) {
                player.MoveTo(GetWorldPosition());
                SFXManager.instance.PlayRandomMove();
            }
        }
    }

    private Vector3 GetWorldPosition() {
        // The ray uses the press position, not the release position.
        Ray ray = Camera.main.ScreenPointToRay(touchPosition);
        Plane p = new Plane(Vector3.back, Vector3.zero);

        float enter = 0.0f;

        if (p.Raycast(ray, out enter)) {
            //Get the point that is clicked
            var hitPoint = ray.origin;
            hitPoint.z = 0; 
            return hitPoint;
        }

        return Vector3.zero;
    }
}
