/*
 * Keeps the pin sprite on the pivot of its group's respawn template, even in edit mode. Resetting
 * records the first touch, plays a short reset animation and resets the group.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class PinBehaviour : MonoBehaviour {
    public RespawnTreeGroupBehaviour attachedTreeGroup;
    private bool hasBeenTriggered = false;
    public bool FirstPinTouch { get { return hasBeenTriggered; } }
	// Update is called once per frame
	void Update () {
        GameObject respawnObject = attachedTreeGroup.respawnObject;
        Vector3 pivot = respawnObject.GetComponent<CuttableObjectBehaviour>().pivotPoint;
        Vector3 position = respawnObject.transform.TransformPoint(pivot);
        // The pin is moved slightly toward the camera so it draws in front of the tree.
        position.z -= 0.1f;
        transform.position = position;
    }

    public void ResetTreeGroup()
    {
        hasBeenTriggered = true;
        // The flag is raised for the animation and then lowered 0.05 seconds later, so the
        // Animator sees a short pulse.
        StartCoroutine("PinResetAnimation");
        attachedTreeGroup.Reset();
    }
    IEnumerator PinResetAnimation()
    {
        GetComponent<Animator>().SetBool("startReset", true);
        yield return new WaitForSeconds(0.05f);
        GetComponent<Animator>().SetBool("startReset", false);
    }
}
