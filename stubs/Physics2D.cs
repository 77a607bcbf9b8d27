// Stand-in for the engine's plain 2D physics, written from the scripts' calls: bodies moved by
// velocity and forces with drag, circle and box contacts with their trigger and collision messages,
// the area effector (with its collider mask) and ray casts. Solid bodies are not pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// Bodies here get no gravity, unlike Unity, which pulls each Rigidbody2D by Physics2D.gravity
    /// times gravityScale, which defaults to 1.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        internal Vector2 force;

        public void AddForce(Vector2 _force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += _force / mass;
            else force += _force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal float Angle { get { return transform.rotation.eulerAngles.z * Mathf.Deg2Rad; } }
        internal Vector2 ToLocal(Vector2 world)
        {
            Vector2 d = world - Center;
            float c = (float)Math.Cos(-Angle), s = (float)Math.Sin(-Angle);
            return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; } }
    }

    public class AreaEffector2D : Behaviour
    {
        public float forceAngle;
        public float forceMagnitude;
        public float forceVariation;
        public bool useColliderMask;
        public int colliderMask = -1;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Only "Default" gives a layer here (0), and every other name gives -1; Unity returns the
        /// index of any layer named in the project settings.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : -1; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D a, Collider2D b)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { contacts.Clear(); }

        static List<Collider2D> Colliders()
        {
            return Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
        }

        /// <summary>One fixed step: forces and effectors, motion with drag, then the contacts and their messages.</summary>
        internal static void Step(float dt)
        {
            var bodies = Engine.objects.Where(o => o.Live).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b).ToList();
            foreach (var pair in contacts)
                foreach (var (effectorSide, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                {
                    var effector = effectorSide.GetComponent<AreaEffector2D>();
                    var body = other.attachedRigidbody;
                    // The effector acts here when the collider in contact is a trigger, and
                    // ignores usedByEffector, which Unity requires. forceAngle is also taken in
                    // world space whatever the effector's rotation, while Unity by default
                    // measures it from the effector's own rotation.
                    if (!effectorSide.isTrigger || !effector || !effector.enabled || !body) continue;
                    if (effector.useColliderMask && (effector.colliderMask & (1 << other.gameObject.layer)) == 0) continue;
                    float magnitude = effector.forceMagnitude + Random.Range(-effector.forceVariation, effector.forceVariation);
                    float angle = effector.forceAngle * Mathf.Deg2Rad;
                    body.force += new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * magnitude;
                }
            foreach (var body in bodies)
            {
                body.velocity += body.force / body.mass * dt;
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
                body.transform.rotation = Quaternion.Euler(0, 0, body.angularVelocity * dt) * body.transform.rotation;
                body.velocity *= 1f / (1f + dt * body.drag);
                body.angularVelocity *= 1f / (1f + dt * body.angularDrag);
            }

            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.isTrigger && b.isTrigger) continue;
                    // Neither collider needs a Rigidbody2D here, so two static colliders still
                    // meet; in Unity a contact needs a body on at least one side.
                    var body = a.attachedRigidbody;
                    if (body && body == b.attachedRigidbody) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            // Only entry messages and trigger exits are sent. The stub never sends
            // OnCollisionStay2D, OnTriggerStay2D or OnCollisionExit2D, which Unity does send.
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Message(a, "OnTriggerEnter2D", b);
                    Message(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Message(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Message(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
            var live = new HashSet<Collider2D>(colliders);
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                // A contact that ends because a side was disabled, deactivated or destroyed ends silently.
                if (!live.Contains(a) || !live.Contains(b) || !(a.isTrigger || b.isTrigger)) continue;
                Message(a, "OnTriggerExit2D", b);
                Message(b, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        static void Message(Collider2D to, string message, object arg)
        {
            foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!m.destroyed) Engine.Send(m, message, arg);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Center, cb.Center) < ca.WorldRadius + cb.WorldRadius;
            if (a is BoxCollider2D ba && b is CircleCollider2D cb2) return BoxCircle(ba, cb2);
            if (a is CircleCollider2D ca2 && b is BoxCollider2D bb) return BoxCircle(bb, ca2);
            // Box against box is tested with the circle around each box's half-diagonal, so boxes
            // that come near only at a corner count as touching. Unity tests the boxes' own
            // outlines.
            return Vector2.Distance(a.Center, b.Center) < Bound(a) + Bound(b);
        }

        static float Bound(Collider2D c) { return c is BoxCollider2D box ? box.HalfSize.magnitude : ((CircleCollider2D)c).WorldRadius; }

        static bool BoxCircle(BoxCollider2D box, CircleCollider2D circle)
        {
            Vector2 p = box.ToLocal(circle.Center), h = box.HalfSize;
            var nearest = new Vector2(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y));
            return Vector2.Distance(p, nearest) < circle.WorldRadius;
        }

        /// <summary>The nearest collider on the ray within distance whose object's layer is in the mask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 dir = direction.normalized;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c is CircleCollider2D circle ? RayCircle(origin, dir, circle) : RayBox(origin, dir, (BoxCollider2D)c);
                if (d <= distance && d < best.distance) best = new RaycastHit2D { collider = c, distance = d };
            }
            return best.collider ? best : new RaycastHit2D();
        }

        static float RayCircle(Vector2 o, Vector2 dir, CircleCollider2D c)
        {
            Vector2 m = o - c.Center;
            float r = c.WorldRadius, b = Vector2.Dot(m, dir), q = Vector2.Dot(m, m) - r * r;
            if (q <= 0) return 0;
            float disc = b * b - q;
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 dir, BoxCollider2D box)
        {
            Vector2 p = box.ToLocal(o), d = box.ToLocal(o + dir) - p, h = box.HalfSize;
            float tMin = 0, tMax = float.PositiveInfinity;
            foreach (var (pos, step, half) in new[] { (p.x, d.x, h.x), (p.y, d.y, h.y) })
            {
                if (Math.Abs(step) < 1e-6f) { if (Math.Abs(pos) > half) return float.PositiveInfinity; continue; }
                float t1 = (-half - pos) / step, t2 = (half - pos) / step;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            return tMin <= tMax ? tMin : float.PositiveInfinity;
        }
    }
}
