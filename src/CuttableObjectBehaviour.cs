/*
 * Handles an object that can be sliced along lines of the form ax + by + c = 0. Each cut writes
 * the line into the next of six shader vectors, clones the object, and gives the clone and the
 * original opposite sides of the line, both in rendering and in the polygon collider. The two
 * pieces are then pushed apart. When the cut count reaches cutDurability, the object is handed to
 * its respawn group or set falling. Update pulses a highlight colour while the object is marked
 * for cutting or deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CuttableObjectBehaviour : MonoBehaviour {
    /// <summary>
    /// This layer mask is used by HasPivot's raycast.
    /// </summary>
    public LayerMask cuttableLayer;
    
    [Header("Respawn Settings")]
    public bool respawnable = false;
    /// <summary>
    /// This is set in Start from the parent, and only when the object is respawnable.
    /// </summary>
    private RespawnTreeGroupBehaviour treeGroup;

    [Header("Pivot Settings")]
    public bool usePivot = false;
    public Vector2 pivotPoint = Vector2.zero;

    [Header("Cut Settings")]
    [Range(1, 7)]
    public int cutDurability = 7;
    public float splittingForce = 200f;
    /// <summary>
    /// This counts the cuts already applied. It selects the next shader vector slot, from _ABCS1 to
    /// _ABCS6.
    /// </summary>
    private int numOfCuts = 0;
    public int CurrentCutCount { get { return numOfCuts; } }

    [Header("Color Settings")]
    public Color defaultColor = Color.black;
    public Color cuttingColor = Color.blue;
    public Color deleteingColor = Color.red;
    public float glowingSpeed = 1f;
    private float glowAmount = 0.0f;
    private bool glowingUp = true;
    private bool toBeCut = false;
    private bool toBeDeleted = false;

    private bool falling = false;
    void Start()
    {
        Renderer renderer = GetComponent<Renderer>();
        // The count is rebuilt from the material, so any slot with a nonzero w counts as used; the
        // highest such slot wins.
        if (renderer.material.GetVector("_ABCS1").w != 0)
            numOfCuts = 1;
        if (renderer.material.GetVector("_ABCS2").w != 0)
            numOfCuts = 2;
        if (renderer.material.GetVector("_ABCS3").w != 0)
            numOfCuts = 3;
        if (renderer.material.GetVector("_ABCS4").w != 0)
            numOfCuts = 4;
        if (renderer.material.GetVector("_ABCS5").w != 0)
            numOfCuts = 5;
        if (renderer.material.GetVector("_ABCS6").w != 0)
            numOfCuts = 6;

        if (usePivot)
        {
            // Pieces that still hold the pivot stay frozen in place, and the rest move freely.
            UpdateContraints();
        }
        if (respawnable)
        {
            treeGroup = transform.parent.GetComponent<RespawnTreeGroupBehaviour>();
            if (treeGroup == null)
            {
                Debug.LogError("No Respawnable Tree Group Behaviour Component on parent.");
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // glowAmount bounces between 0 and 1 at glowingSpeed per second, which drives the colour
        // pulse below.
        if (glowingUp)
        {
            glowAmount += Time.deltaTime * glowingSpeed;
        }
        else
        {
            glowAmount -= Time.deltaTime * glowingSpeed;
        }

        if (glowAmount > 1.0f)
        {
            glowAmount = 1.0f;
            glowingUp = false;
        }
        else if (glowAmount < 0.0f)
        {
            glowAmount = 0.0f;
            glowingUp = true;
        }

        if (toBeDeleted)
        {
            Renderer renderer = GetComponent<Renderer>();
            if (renderer.material.HasProperty("_Color"))
            {
                Color glowColor = Color.Lerp(defaultColor, deleteingColor, SmoothStep(glowAmount));
                renderer.material.SetColor("_Color", glowColor);
            }
        }
        else if (toBeCut)
        {
            // When the next cut will reach cutDurability and delete the object, it glows in the
            // delete colour instead of the cut colour.
            if (numOfCuts == cutDurability - 1)
            {
                Renderer renderer = GetComponent<Renderer>();
                if (renderer.material.HasProperty("_Color"))
                {
                    Color glowColor = Color.Lerp(defaultColor, deleteingColor, SmoothStep(glowAmount));
                    renderer.material.SetColor("_Color", glowColor);
                }
            }
            else
            {
                Renderer renderer = GetComponent<Renderer>();
                if (renderer.material.HasProperty("_Color"))
                {
                    Color glowColor = Color.Lerp(defaultColor, cuttingColor, SmoothStep(glowAmount));
                    renderer.material.SetColor("_Color", glowColor);
                }
            }
        }
    }

    /// <summary>
    /// A respawnable piece that still holds its pivot resets its whole tree group; any other piece
    /// simply falls.
    /// </summary>
    public void DeleteObject()
    {
        if (respawnable && HasPivot())
        {
            treeGroup.Reset();
        }
        else
        {
            SetFalling(true);
        }
    }

    /// <summary>
    /// Takes the cut line as ax + by + c = 0 in collider space. Reaching cutDurability deletes the
    /// object instead of splitting it.
    /// </summary>
    public void Cut(float a, float b, float c)
    {
        numOfCuts++;
        if (numOfCuts >= cutDurability)
        {
            DeleteObject();
            return;
        }
        // There are only six shader slots, so a count outside 1 to 6 is rejected after deletion
        // has been checked.
        if (numOfCuts >= 7 || numOfCuts < 1)
        {
            Debug.LogError("Invalid Cut Index: (" + numOfCuts + ")");
            return;
        }
        if (CutIsParallel())
        {
            return;
        }

        string cutVectorName = "_ABCS1";
        if (numOfCuts == 2)
        {
            cutVectorName = "_ABCS2";
        }
        if (numOfCuts == 3)
        {
            cutVectorName = "_ABCS3";
        }
        if (numOfCuts == 4)
        {
            cutVectorName = "_ABCS4";
        }
        if (numOfCuts == 5)
        {
            cutVectorName = "_ABCS5";
        }
        if (numOfCuts == 6)
        {
            cutVectorName = "_ABCS6";
        }
        
        Renderer cutterRenderer = GetComponent<Renderer>();

        if (!cutterRenderer.material.HasProperty(cutVectorName))
        {
            Debug.LogError("This Object does not have Custom/CuttableObject shader attach to it's material");
            return;
        }
        // The w sign marks which side each renderer keeps: -1 for this object and +1 for the
        // clone.
        cutterRenderer.material.SetVector(cutVectorName, new Vector4(a, b, c, -1f));
        // The clone copies the material state written just above. Its own Start later rebuilds its
        // count from those vectors.
        GameObject newObject = Instantiate(gameObject) as GameObject;
        Renderer newObjectRenderer = newObject.GetComponent<Renderer>();
        newObjectRenderer.material.SetVector(cutVectorName, new Vector4(a, b, c, 1f));

        PolygonCollider2D cutObjCollider = GetComponent<PolygonCollider2D>();
        // Side 1 keeps the points where ax + by + c is greater than 0, which go to the clone; side
        // -1 keeps the rest, which go to this object.
        Vector2[] cutPointsA = SplitCollider(cutObjCollider, a, b, c, 1);
        Vector2[] cutPointsB = SplitCollider(cutObjCollider, a, b, c, -1);

        newObject.GetComponent<PolygonCollider2D>().points = cutPointsA;
        GetComponent<PolygonCollider2D>().points = cutPointsB;

        // The clone is placed under the same parent, so a respawn group's Reset counts it among
        // its pieces.
        newObject.transform.parent = transform.parent;

        if (usePivot)
        {
            newObject.GetComponent<CuttableObjectBehaviour>().UpdateContraints();
            UpdateContraints();
        }

        // Each piece is pushed along the line's normal (a, b), in opposite directions, scaled by
        // splittingForce.
        Vector2 forceDir = new Vector2(-a, -b) * splittingForce;
        transform.GetComponent<Rigidbody2D>().AddForce(forceDir);
        forceDir = new Vector2(a, b) * splittingForce;
        newObject.transform.GetComponent<Rigidbody2D>().AddForce(forceDir);
    }

    /// <summary>
    /// Clips the polygon against the line, edge by edge, going from the previous vertex to the
    /// current one. A kept to kept edge adds the current vertex, kept to dropped adds the crossing
    /// point, and dropped to kept adds the crossing point followed by the vertex. For example,
    /// square corners (0,0), (2,0), (2,2), (0,2) cut by x - 1 = 0 on side 1 give (1,0), (2,0),
    /// (2,2), (1,2).
    /// </summary>
    Vector2[] SplitCollider(PolygonCollider2D collider, float a, float b, float c, int side)
    {
        if (collider.points.Length < 3)
        {
            Debug.LogError("Collider only has " + collider.points.Length + " points.");
            return collider.points;
        }
        List<Vector2> keepPoints = new List<Vector2>();
        bool currentKeep = CheckKeepPoint(collider.points[0], a, b, c, side);
        bool previousKeep = false;
        for (int i = 0; i < collider.points.Length; i++)
        {
            Vector2 currentPoint = collider.points[i];
            Vector2 previousPoint;
            if (i == 0)
            {
                previousPoint = collider.points[collider.points.Length-1];
            }
            else
            {
                 previousPoint = collider.points[i - 1];
            }

            currentKeep = CheckKeepPoint(currentPoint, a, b, c, side);
            previousKeep = CheckKeepPoint(previousPoint, a, b, c, side);
            if (previousKeep)
            {
                if (currentKeep)
                {
                    keepPoints.Add(currentPoint);
                }
                else
                {
                    Vector2 currentIntersect = GetIntersect(currentPoint, previousPoint, a, b, c);
                    keepPoints.Add(currentIntersect);
                }
            }
            else if (currentKeep)
            {
                Vector2 currentIntersect = GetIntersect(currentPoint, previousPoint, a, b, c);
                keepPoints.Add(currentIntersect);
                keepPoints.Add(currentPoint);
            }
        }
        
        return keepPoints.ToArray();
    }

    bool CheckKeepPoint(Vector2 pointToCheck, float a, float b, float c, int side)
    {
        // A point lying exactly on the line gives 0, so neither side keeps it.
        float lhsEquation = a * pointToCheck.x + b * pointToCheck.y + c;
        float shouldKeep = lhsEquation * side;
        return shouldKeep > 0;
    }

    /// <summary>
    /// Builds the line through the two points and intersects it with the cut line using Cramer's
    /// rule. For example, the edge (0,0) to (2,0) with the cut x - 1 = 0 gives a divisor of 2 and
    /// the point (1,0). It is only called for edges whose ends are on different sides, so the lines
    /// are not parallel.
    /// </summary>
    Vector2 GetIntersect(Vector2 currentPoint, Vector2 nextPoint, float secondA, float secondB, float secondC)
    {
        // a = y1 - y2; 
        // b = x2 - x1;
        // c = x1 * y2 - x2 * y1;
        // return [ (b*secondC - secondB*c)/(a*secondB - secondA*b) , (c*secondA - secondC*a)/(a*secondB - secondA*b) ]
        float a = currentPoint.y - nextPoint.y;
        float b = nextPoint.x - currentPoint.x;
        float c = currentPoint.x * nextPoint.y - nextPoint.x * currentPoint.y;

        float divisor = b * secondA - a * secondB;
        float newX = (c * secondB - b * secondC) / divisor;
        float newY = (a * secondC - c * secondA) / divisor;

        return new Vector2(newX, newY);
    }

    private void UpdateContraints() 
    {
        if (HasPivot() && !falling)
        {
            // Freezing both position and rotation holds the pivot piece fixed in place.
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        }
        else
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
    }

    bool CutIsParallel()
    {
        return false;
    }
    bool HasPivot()
    {
        // A zero-length raycast at the pivot's world point finds the collider lying there. The
        // result is true only if that collider is this object itself.
        Vector2 pivot = transform.TransformPoint(pivotPoint); 
        RaycastHit2D hit = Physics2D.Raycast(pivot, Vector2.zero, 0, cuttableLayer.value);
        if (hit.collider != null)
        {
            return gameObject == hit.collider.gameObject;
        }
        return false;
    }

    /// <summary>
    /// Zeroes all six cut slots, which makes the shader and a later recount in Start see no cuts.
    /// </summary>
    void ClearCuts()
    {
        Renderer renderer = GetComponent<Renderer>();
        renderer.material.SetVector("_ABCS1", new Vector4(0f, 0f, 0f, 0f));
        renderer.material.SetVector("_ABCS2", new Vector4(0f, 0f, 0f, 0f));
        renderer.material.SetVector("_ABCS3", new Vector4(0f, 0f, 0f, 0f));
        renderer.material.SetVector("_ABCS4", new Vector4(0f, 0f, 0f, 0f));
        renderer.material.SetVector("_ABCS5", new Vector4(0f, 0f, 0f, 0f));
        renderer.material.SetVector("_ABCS6", new Vector4(0f, 0f, 0f, 0f));
        numOfCuts = 0;
    }

    public void SetCutGlow(bool isGlowing)
    {
        toBeDeleted = false;
        toBeCut = isGlowing;
        if (!toBeCut)
        {
            Renderer renderer = GetComponent<Renderer>();
            if (renderer.material.HasProperty("_Color"))
            {
                renderer.material.SetColor("_Color", defaultColor);
            }
        }
    }

    public void SetDeleteGlow(bool isGlowing)
    {
        toBeCut = false;
        toBeDeleted = isGlowing;
        // toBeCut was just set to false, so this always resets to the default colour; Update then
        // pulses over it while toBeDeleted is set.
        if (!toBeCut)
        {
            Renderer renderer = GetComponent<Renderer>();
            if (renderer.material.HasProperty("_Color"))
            {
                renderer.material.SetColor("_Color", defaultColor);
            }
        }
    }

    float SmoothStep(float inputZeroToOne)
    {
        // The cubic 3x^2 - 2x^3 eases the colour fade; for example, 0.25 maps to 0.15625 and 0.5
        // maps to 0.5.
        return (3f * (inputZeroToOne * inputZeroToOne)) - (2f * (inputZeroToOne * inputZeroToOne * inputZeroToOne));
    }

    public void SetFalling(bool isFalling)
    {
        falling = isFalling;
        if (falling)
        {
            // As a trigger the piece falls through other objects, and a border trigger's exit can
            // still be detected.
            GetComponent<PolygonCollider2D>().isTrigger = true;
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

            // Unparenting takes the piece out of its group's child list, and the Uncuttable layer
            // takes it out of later cuts and pivot raycasts.
            transform.parent = null;
            gameObject.layer = LayerMask.NameToLayer("Uncuttable");
        }
        else
        {
            // Only entering the falling state is supported; passing false just logs an error after
            // storing the flag.
            Debug.LogError("Only set this to true.");
        }
    }
}
