// Stand-in for the Unity engine's 2D physics: point queries, gravity, resting contacts, trigger and collision messages.
// Bodies are boxed by their colliders' bounds; there is no rotation and no friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Cuttable", "Uncuttable", "Pin" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }
        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        Vector2 force;

        /// <summary>Applied over the next physics step.</summary>
        public void AddForce(Vector2 f) { force = force + f; }

        internal bool Moves { get { return (constraints & RigidbodyConstraints2D.FreezePosition) != RigidbodyConstraints2D.FreezePosition; } }

        internal void Integrate(float dt)
        {
            // A mass of 1 and the engine's default gravity.
            velocity = velocity + force * dt + new Vector2(0, -9.81f * dt);
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Internal in this stub, but Unity's attachedRigidbody is public.
        /// </summary>
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
        internal virtual Vector2[] WorldPoints() { return new Vector2[0]; }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] WorldPoints() { return points.Select(p => (Vector2)transform.TransformPoint(p)).ToArray(); }
    }

    /// <summary>
    /// Has no conversion to bool as Unity's does, so a miss shows only as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        const float Touch = 1e-3f;
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        struct Box
        {
            public float minX, minY, maxX, maxY;
            public float OverlapX(Box o) { return Math.Min(maxX, o.maxX) - Math.Max(minX, o.minX); }
            public float OverlapY(Box o) { return Math.Min(maxY, o.maxY) - Math.Max(minY, o.minY); }
        }

        static Box Bounds(Collider2D c)
        {
            Vector2[] p = c.WorldPoints();
            return new Box { minX = p.Min(v => v.x), minY = p.Min(v => v.y), maxX = p.Max(v => v.x), maxY = p.Max(v => v.y) };
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (GameObject g in Engine.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Collider2D col && col.enabled && col.WorldPoints().Length > 0) all.Add(col);
            return all;
        }

        /// <summary>
        /// With a zero direction and distance this is a point query: the first collider on a layer in the mask
        /// whose polygon holds the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are never read, so any call tests only the origin point, but
            // Unity casts along the ray.
            foreach (Collider2D c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Contains(c.WorldPoints(), origin))
                    return new RaycastHit2D { collider = c };
            return new RaycastHit2D();
        }

        static bool Contains(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        static object BodyOf(Collider2D c) { return (object)c.attachedRigidbody ?? c.gameObject; }

        /// <summary>
        /// Moves every body that is not frozen, lets moving non-trigger bodies rest on the non-trigger colliders
        /// of bodies that don't move, then sends the trigger and collision messages for contacts that start,
        /// keep or stop.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders();
            // Colliders of bodies that don't move keep their bounds through the step, so they are taken once.
            List<KeyValuePair<Collider2D, Box>> solid = all.Where(c => !c.isTrigger && (c.attachedRigidbody == null || !c.attachedRigidbody.Moves))
                .Select(c => new KeyValuePair<Collider2D, Box>(c, Bounds(c))).ToList();
            foreach (Rigidbody2D rb in Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null).ToList())
            {
                rb.Integrate(dt);
                if (!rb.Moves) continue;
                List<Collider2D> own = all.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
                // Pairs already overlapping before the move are left alone, so cut halves can part.
                Box[] ownBefore = own.Select(Bounds).ToArray();
                HashSet<Collider2D> before = new HashSet<Collider2D>(solid.Where(s => ownBefore.Any(b => Overlaps(b, s.Value, -Touch))).Select(s => s.Key));
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
                foreach (Collider2D c in own)
                    foreach (KeyValuePair<Collider2D, Box> s in solid)
                    {
                        if (before.Contains(s.Key)) continue;
                        Box a = Bounds(c), b = s.Value;
                        float ox = a.OverlapX(b), oy = a.OverlapY(b);
                        if (ox <= Touch || oy <= Touch) continue;
                        if (ox < oy)
                        {
                            float dir = a.minX + a.maxX < b.minX + b.maxX ? -1 : 1;
                            rb.transform.position = rb.transform.position + new Vector3(dir * ox, 0, 0);
                            rb.velocity.x = 0;
                        }
                        else
                        {
                            float dir = a.minY + a.maxY < b.minY + b.maxY ? -1 : 1;
                            rb.transform.position = rb.transform.position + new Vector3(0, dir * oy, 0);
                            rb.velocity.y = 0;
                        }
                    }
            }

            Box[] boxes = all.Select(Bounds).ToArray();
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (BodyOf(all[i]) != BodyOf(all[j]) && (all[i].attachedRigidbody != null || all[j].attachedRigidbody != null)
                        && Overlaps(boxes[i], boxes[j], Touch))
                        now.Add(Tuple.Create(all[i], all[j]));
            // Unity sends OnCollisionEnter2D and OnTriggerStay2D, but neither is ever sent here: a
            // new solid contact gets only OnCollisionStay2D, and a kept trigger contact gets
            // nothing.
            foreach (Tuple<Collider2D, Collider2D> pair in now)
            {
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    if (!contacts.Contains(pair)) Send(pair, "OnTriggerEnter2D");
                }
                else Send(pair, "OnCollisionStay2D");
            }
            // Only pairs that both remain and part are told: a collider destroyed or made inactive sends nothing.
            foreach (Tuple<Collider2D, Collider2D> pair in contacts.Where(p => !now.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)).ToList())
                Send(pair, pair.Item1.isTrigger || pair.Item2.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        /// <summary>Bounds that touch (within the margin) count as overlapping.</summary>
        static bool Overlaps(Box a, Box b, float margin) { return a.OverlapX(b) >= -margin && a.OverlapY(b) >= -margin; }

        static void Send(Tuple<Collider2D, Collider2D> pair, string message)
        {
            Deliver(pair.Item1, pair.Item2, message);
            Deliver(pair.Item2, pair.Item1, message);
        }

        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (!to.gameObject || !to.gameObject.activeInHierarchy) return;
            object arg = message.StartsWith("OnTrigger") ? (object)other : new Collision2D { collider = other };
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) b.Call(message, arg);
        }
    }
}
