using UnityEngine;

/// <summary>
/// A path through this object's children, in order, each reached one time unit after the one before.
/// It is sampled as a cubic Hermite curve whose tangents come from the neighbouring nodes.
/// </summary>
public class SplineInterpolator : MonoBehaviour
{
    // LOOP closes the path: the last node runs back to the first over one more time unit.
    public eWrapMode wrapMode = eWrapMode.LOOP;

    public Vector3 GetHermiteAtTime(float timeParam)
    {
        int count = transform.childCount;
        int segments = wrapMode == eWrapMode.LOOP ? count : count - 1;
        if (segments < 1)
        {
            return count == 0 ? transform.position : Node(0);
        }

        if (wrapMode == eWrapMode.LOOP)
        {
            timeParam = Mathf.Repeat(timeParam, segments);
        }
        else
        {
            timeParam = Mathf.Clamp(timeParam, 0f, segments);
        }

        // The end of the last segment belongs to that segment, not to one past it.
        int i = (int)timeParam;
        if (i >= segments)
        {
            i = segments - 1;
        }
        float t = timeParam - i;

        Vector3 p0 = Node(i);
        Vector3 p1 = Node(i + 1);
        Vector3 m0 = Tangent(i);
        Vector3 m1 = Tangent(i + 1);

        float t2 = t * t;
        float t3 = t2 * t;
        return p0 * (2f * t3 - 3f * t2 + 1f) + m0 * (t3 - 2f * t2 + t) + p1 * (-2f * t3 + 3f * t2) + m1 * (t3 - t2);
    }

    Vector3 Node(int index)
    {
        int count = transform.childCount;
        // Past either end a looping path wraps; an open one stops at its end nodes.
        if (wrapMode == eWrapMode.LOOP)
        {
            index = (index % count + count) % count;
        }
        else
        {
            index = index < 0 ? 0 : index >= count ? count - 1 : index;
        }
        return transform.GetChild(index).position;
    }

    // Half the step from the node before to the node after, so the curve bends smoothly through each node.
    Vector3 Tangent(int index)
    {
        return (Node(index + 1) - Node(index - 1)) * 0.5f;
    }
}
