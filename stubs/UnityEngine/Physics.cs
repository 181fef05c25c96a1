// Stand-in for Unity's physics (UnityEngine): box colliders, raycasts against their bounds, trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Discrete (value 0, its default mode) and ContinuousSpeculative; here 0 has no
    /// name, though a new Rigidbody's collisionDetectionMode still holds it.
    /// </summary>
    public enum CollisionDetectionMode
    {
        Continuous = 1,
        ContinuousDynamic
    }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public CollisionDetectionMode collisionDetectionMode;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
        internal bool live => enabled && !m_destroyed && gameObject.activeInHierarchy;
    }

    // 2D physics is not simulated; the type is only switched on and off
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // world box around the eight transformed corners
        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f, lo = Vector3.one * float.MaxValue, hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    lo = Vector3.Min(lo, p);
                    hi = Vector3.Max(hi, p);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    /// <summary>
    /// Only point and distance are filled; Unity's RaycastHit also carries the hit collider,
    /// normal, transform and more.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live() => EngineHost.Active<Collider>().Where(c => c.live);

        // nearest collider box in front of the origin (a box holding the origin is not hit, as in Unity)
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            bool hit = false;
            // Each collider is tested by its axis-aligned world bounds, so a rotated box is hit
            // wherever its enclosing box is, unlike Unity, which tests the collider's own shape.
            foreach (Collider c in Live())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && Enter(c.bounds, origin, dir, out float t) && t <= maxDistance && (!hit || t < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + dir * t, distance = t };
                    hit = true;
                }
            return hit;
        }

        // slab test: the distance at which the ray enters the box
        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float tmin)
        {
            tmin = 0f;
            float tmax = float.PositiveInfinity;
            Vector3 lo = b.min, hi = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            return tmin <= tmax && !b.Contains(o);
        }

        // once a frame: boxes that overlap where one side is a trigger and one has a Rigidbody get OnTriggerEnter/Stay/Exit
        internal static void StepTriggers()
        {
            Collider[] all = Live().ToArray();
            Bounds[] box = all.Select(c => c.bounds).ToArray();
            Rigidbody[] body = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((body[i] != null || body[j] != null) && body[i] != body[j] && (all[i].isTrigger || all[j].isTrigger)
                        && all[i].gameObject != all[j].gameObject && box[i].Intersects(box[j]))
                        now.Add((all[i], all[j]));
            foreach (var p in now)
                Send(p, s_touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in s_touching)
                if (!now.Contains(p) && p.Item1.live && p.Item2.live)
                    Send(p, "OnTriggerExit");
            s_touching = now;
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            Tell(p.a, message, p.b);
            Tell(p.b, message, p.a);
        }

        static void Tell(Collider c, string message, Collider other)
        {
            c.gameObject.SendMessage(message, other);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
                rb.gameObject.SendMessage(message, other);
        }
    }
}
