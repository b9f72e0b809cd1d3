/*
 * Turns mouse or touch input into either a walk order for the player or a cut across cuttable
 * objects. A press records its world point and the object under it. A drag then becomes a cut once
 * it is long enough or the pointer is over a cuttable object. While the button is held, the guide
 * line and the glow on the objects along the line follow the pointer. On release the player walks
 * or every object along the line is cut. The glow code and the cut code sample the line in the
 * same way, so what glows matches what gets cut.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutController : MonoBehaviour {

    /// <summary>
    /// Goes up once for each object that reaches CuttableObjectBehaviour.Cut, and is read through
    /// TotalCuts.
    /// </summary>
    private int cutCount;

    public int TotalCuts {
        get { return cutCount; }
    }

    public LayerMask cuttableLayer;
    public LayerMask pinLayer;

    /// <summary>
    /// Gets the press and current points on every held frame of a cut drag, and is hidden when a
    /// second touch cancels the gesture.
    /// </summary>
    public CutTrailEffect cuttingGuideObject;

    /// <summary>
    /// The cuttable object under the pointer at the press, or null; the line sampling starts its
    /// object runs from it.
    /// </summary>
    private GameObject startingSprite;

    public PlayerController player;

    private float touchStart;
    private Vector3 startPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;
    private Vector3 touchPosition = Vector3.zero;

    /// <summary>
    /// True from a press until the drag counts as a cut; on release it decides between walking and
    /// cutting.
    /// </summary>
    private bool playerMoveAction;

    /// <summary>
    /// Once set, input is ignored until the button is released, so the rest of that gesture does
    /// nothing.
    /// </summary>
    private bool cancelActionUntilRelease;

    private bool pausedLastFrame;

    private float tapTimeMax = 0.3f;
    private float tapDistanceMax = 0.4f;

    /// <summary>
    /// The objects that had cut glow on the last sampled frame, kept so glow can be removed from
    /// objects the line no longer crosses.
    /// </summary>
    private List<GameObject> glowingObjects = new List<GameObject>();

    // Update is called once per frame
    void Update() {

        // Skips every paused frame and also the first frame after unpausing, because
        // pausedLastFrame is still true then. The click that closed the pause screen is therefore
        // never read as a cut or a walk.
        if (Prefs.GamePaused || pausedLastFrame) {
            pausedLastFrame = Prefs.GamePaused;
            return;
        }

        pausedLastFrame = Prefs.GamePaused;

        // A second finger aborts the gesture: glow and the guide line are cleared, and the rest of
        // the gesture is ignored until release.
        if (Input.touchCount > 1) {
            cancelActionUntilRelease = true;

            foreach (GameObject g in glowingObjects) {
                if (g) {
                    CuttableObjectBehaviour cb = g.GetComponent<CuttableObjectBehaviour>();
                    cb.SetCutGlow(false);
                    cb.SetDeleteGlow(false);
                }
            }

            cuttingGuideObject.ClearPosition();
        }

        // Stops the looping pending-cut sound on every cancelled frame, then returns, so no press,
        // drag or release code runs.
        if (cancelActionUntilRelease) {
            SFXManager.instance.Stop(SFX.PendingCut);

            if (Input.GetMouseButtonUp(0)) {
                cancelActionUntilRelease = false;
            }

            return;
        }

        // Tapping a pin resets its tree group and cancels the gesture, but the start point and the
        // starting object are still recorded below.
        if (Input.GetMouseButtonDown(0)) {
            GameObject pinToDetatch;

            if (CheckTouchingPin(out pinToDetatch)) {
                pinToDetatch.GetComponent<PinBehaviour>().ResetTreeGroup();
                cancelActionUntilRelease = true;

                SFXManager.instance.PlayRandomTackHit();
                SFXManager.instance.PlayRandomPaperMove();
            }

            startPosition = GetWorldPosition();
            GetTouchingGameObject(out startingSprite);

            touchPosition = Input.mousePosition;

            touchStart = Time.time;
            // Each press starts as a walk and only turns into a cut by dragging.
            playerMoveAction = true;
        }

        if (Input.GetMouseButton(0)) {
            endPosition = GetWorldPosition();

            GameObject checkObj;

            // Example: start (0,0) and pointer now at (0.3,0.3) gives about 0.42, which is at
            // least 0.4, so this becomes a cut; once false, it stays false until the next press.
            if ((startPosition - endPosition).magnitude >= tapDistanceMax || GetTouchingGameObject(out checkObj))
                playerMoveAction = false;

            if (!playerMoveAction) {
                cuttingGuideObject.SetPositions(startPosition, endPosition);
                UpdateGlowingObjects();

                // StartPlay does not restart a sound that is already playing, so calling it each
                // frame keeps one continuous pending-cut sound.
                SFXManager.instance.StartPlay(SFX.PendingCut);
            }
        }

        // The release either walks to the release point or cuts along the line, and then always
        // clears glow and stops the pending-cut sound.
        if (Input.GetMouseButtonUp(0)) {
            endPosition = GetWorldPosition();

            if (playerMoveAction) {
                player.MoveTo(GetWorldPosition());
            }
            else {
                CutAllObjectsInLine();
            }

            RemoveGlowFromAllObjects();

            SFXManager.instance.StopPlay(SFX.PendingCut);
        }
    }

    private void PerformCut(GameObject objectToCut, Vector3 startCutPos, Vector3 endCutPos) {

        if (objectToCut == null) {
            return;
        }

        // Both points are put into the object's local space, so the line coefficients are in that
        // object's own frame.
        startCutPos = objectToCut.transform.InverseTransformPoint(startCutPos);
        endCutPos = objectToCut.transform.InverseTransformPoint(endCutPos);

        //http://stackoverflow.com/questions/11817046/how-do-i-get-points-from-intersection-off-a-line-from-a-square
        float a = startCutPos.y - endCutPos.y;
        // a, b and c describe the line a*x + b*y + c = 0 through both points; for start (0,0) and
        // end (1,1), a = -1, b = 1 and c = 0, giving y = x.
        float b = endCutPos.x - startCutPos.x;
        float c = startCutPos.x * endCutPos.y - endCutPos.x * startCutPos.y;

        CuttableObjectBehaviour cuttableObject = objectToCut.GetComponent<CuttableObjectBehaviour>();

        if (cuttableObject == null) {
            Debug.LogError("Attach CuttableObject Script to Object");
            return;
        }

        cuttableObject.Cut(a, b, c);

        SFXManager.instance.PlayRandomCut();
        cutCount++;
    }

    /// <summary>
    /// Returns the ray origin with z set to 0, or Vector3.zero when the ray does not cross the z =
    /// 0 plane.
    /// </summary>
    private Vector3 GetWorldPosition() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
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

    /// <summary>
    /// A zero-length raycast with no direction reports the pin collider under the pointer, if there
    /// is one.
    /// </summary>
    private bool CheckTouchingPin(out GameObject pin) {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                                     Vector2.zero,
                                     0,
                                     pinLayer.value);

        if (hit.collider != null) {
            pin = hit.collider.gameObject;
            return true;
        }

        pin = null;

        return false;
    }

    /// <summary>
    /// Same point test as CheckTouchingPin, but against the cuttable layer.
    /// </summary>
    private bool GetTouchingGameObject(out GameObject touchingSprite) {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                                     Vector2.zero,
                                     0,
                                     cuttableLayer.value);

        if (hit.collider != null) {
            touchingSprite = hit.collider.gameObject;
            return true;
        }

        touchingSprite = null;

        return false;
    }

    /// <summary>
    /// Same test as GetTouchingGameObject, but at a given world point instead of the pointer.
    /// </summary>
    private bool GetGameObjectAtPosition(Vector2 checkPosition, out GameObject touchingSprite) {
        RaycastHit2D hit = Physics2D.Raycast(checkPosition,
                                     Vector2.zero,
                                     0,
                                     cuttableLayer.value);

        if (hit.collider != null) {
            touchingSprite = hit.collider.gameObject;
            return true;
        }

        touchingSprite = null;

        return false;
    }

    private void UpdateGlowingObjects() {
        // Samples 100 points from the start toward the end; for a 2-unit line the step is 0.02,
        // and the last sample is at 1.98, just short of the end point.
        int numCheck = 100;

        Vector3 directionVec = endPosition - startPosition;
        float dist = directionVec.magnitude;
        float lengthPerCheck = dist / numCheck;

        // When the start and end points are the same, the direction is zero and every sample lands
        // on the start point.
        directionVec.Normalize();

        GameObject objStart = startingSprite;
        List<GameObject> objectsInCutLine = new List<GameObject>();

        for (int i = 0; i < numCheck; i++) {
            Vector3 checkPos = startPosition + directionVec * (lengthPerCheck * i);

            GameObject objToCheck = null;
            GetGameObjectAtPosition(checkPos, out objToCheck);

            // An object is added when the samples move off it, so a run of samples on one object
            // adds it once; an object left and entered again is added again.
            if (objToCheck != objStart) {
                if (objStart)
                    objectsInCutLine.Add(objStart);
            }

            objStart = objToCheck;
        }

        // The object under the final sample has no later change to add it, so it is added here.
        if (objStart) {
            objectsInCutLine.Add(objStart);
        }

        foreach (GameObject g in objectsInCutLine) {
            CuttableObjectBehaviour cuttableObjectBehaviour = g.GetComponent<CuttableObjectBehaviour>();

            cuttableObjectBehaviour.SetCutGlow(true);
        }

        // A short drag that starts and ends on the same respawnable object also shows delete glow,
        // matching the delete case in CutAllObjectsInLine.
        if (startingSprite && startingSprite.GetComponent<CuttableObjectBehaviour>().respawnable) {
            if (startingSprite == objStart) {
                Vector3 posDiff = startPosition - endPosition;

                if (posDiff.magnitude < tapDistanceMax) {
                    
                    CuttableObjectBehaviour cuttableObjectBehaviour = startingSprite.GetComponent<CuttableObjectBehaviour>();
                    cuttableObjectBehaviour.SetDeleteGlow(true);
                }
            }
        }

        List<GameObject> toRemove = new List<GameObject>();

        // Objects that glowed on the last frame but are not on the line now lose their cut glow.
        foreach (GameObject g in glowingObjects) {
            if (!objectsInCutLine.Contains(g)) {
                if (g) {
                    CuttableObjectBehaviour cuttableObjectBehaviour = g.GetComponent<CuttableObjectBehaviour>();
                    cuttableObjectBehaviour.SetCutGlow(false);
                }

                toRemove.Add(g);
            }
        }

        foreach (GameObject g in toRemove) {
            glowingObjects.Remove(g);
        }

        glowingObjects = objectsInCutLine;
    }

    /// <summary>
    /// Clears both kinds of glow and empties the list; it runs on every release.
    /// </summary>
    private void RemoveGlowFromAllObjects() {
        foreach (GameObject g in glowingObjects) {
            if (g) {
                CuttableObjectBehaviour cuttableObjectBehaviour = g.GetComponent<CuttableObjectBehaviour>();
                cuttableObjectBehaviour.SetCutGlow(false);
                cuttableObjectBehaviour.SetDeleteGlow(false);
            }
        }

        glowingObjects.Clear();
    }

    /// <summary>
    /// Uses the same sampling as UpdateGlowingObjects, so it cuts the objects that glowed on the
    /// last frame.
    /// </summary>
    private void CutAllObjectsInLine() {
        int numCheck = 100;

        Vector3 directionVec = endPosition - startPosition;
        float dist = directionVec.magnitude;
        float lengthPerCheck = dist / numCheck;

        directionVec.Normalize();

        GameObject objStart = startingSprite;
        List<GameObject> objectsInCutLine = new List<GameObject>();

        for (int i = 0; i < numCheck; i++) {
            Vector3 checkPos = startPosition + directionVec * (lengthPerCheck * i);

            GameObject objToCheck = null;
            GetGameObjectAtPosition(checkPos, out objToCheck);

            if (objToCheck != objStart) {
                if (objStart)
                    objectsInCutLine.Add(objStart);
            }

            objStart = objToCheck;
        }

        // A tap under 0.4 units that starts and ends on the same respawnable object deletes it; in
        // every other case the last object is cut like the others.
        if (objStart) {
            if (objStart.GetComponent<CuttableObjectBehaviour>().respawnable) {
                if (startingSprite && startingSprite == objStart) {
                    Vector3 posDiff = startPosition - endPosition;

                    if (posDiff.magnitude < tapDistanceMax) {
                        startingSprite.GetComponent<CuttableObjectBehaviour>().DeleteObject();

                        SFXManager.instance.PlayRandomObjectDelete();
                    } else
                        objectsInCutLine.Add(objStart);
                } else
                    objectsInCutLine.Add(objStart);
            } else
                objectsInCutLine.Add(objStart);
        } else if (objectsInCutLine.Count == 0) {
            SFXManager.instance.Play(SFX.FailedCut);
        }

        for (int i = 0; i < objectsInCutLine.Count; i++) {
            CuttableObjectBehaviour cuttableObjectBehaviour = objectsInCutLine[i].GetComponent<CuttableObjectBehaviour>();

            cuttableObjectBehaviour.SetCutGlow(false);
            cuttableObjectBehaviour.SetDeleteGlow(false);

            // When start equals end there is no line to cut along, so the failed-cut sound plays
            // once for each object instead.
            if (startPosition != endPosition) {
                PerformCut(objectsInCutLine[i], startPosition, endPosition);
            } else {
                SFXManager.instance.Play(SFX.FailedCut);
            }
        }
    }
}
