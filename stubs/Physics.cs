// Stands in for Unity: plain physics with bodies, sphere and box colliders, a floor at height 0,
// contacts and sphere casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration }

    public class Rigidbody : Component
    {
        public float mass = 1, drag;
        public bool useGravity = true;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += (mode == ForceMode.Force ? force / mass : force) * Time.deltaTime;
        }
    }

    public abstract class Collider : Component
    {
        /// <summary>
        /// The point of the collider nearest to p.
        /// </summary>
        internal abstract Vector3 Closest(Vector3 p);

        internal float Distance(Vector3 p) => (Closest(p) - p).magnitude;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float m = d.magnitude;
            return m <= radius ? p : transform.position + d * (radius / m);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            l = new Vector3(Math.Clamp(l.x, -size.x / 2, size.x / 2), Math.Clamp(l.y, -size.y / 2, size.y / 2), Math.Clamp(l.z, -size.z / 2, size.z / 2));
            return transform.position + transform.rotation * l;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        Collider collider;
        ContactPoint contact;

        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            contact.point = point;
        }

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;

        /// <summary>
        /// The index is ignored and the single stored contact comes back; in Unity the index picks
        /// one of the collision's contact points.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        internal Collider collider;
        internal float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.Objects.Where(Engine.Live).SelectMany(go => go.components.OfType<Collider>()).ToList();

        /// <summary>
        /// Moves the bodies, then sends OnCollisionEnter to both sides of each new contact and keeps
        /// bodies out of colliders that have no Rigidbody.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.Objects.Where(Engine.Live).Select(go => go.GetComponent<Rigidbody>()).Where(rb => rb != null).ToList())
            {
                if (rb.useGravity) rb.velocity.y -= 9.81f * Time.deltaTime;
                rb.velocity = rb.velocity / (1 + rb.drag * Time.deltaTime);
                Vector3 p = rb.transform.position + rb.velocity * Time.deltaTime;
                if (p.y < 0)
                {
                    p.y = 0;
                    rb.velocity.y = Math.Max(rb.velocity.y, 0);
                }
                rb.transform.position = p;
            }
            List<Collider> colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if (ra == null && rb == null) continue;
                    // Only pairs with at least one sphere are tested, so two box colliders never
                    // touch here, unlike Unity, which tests every pair of shapes.
                    SphereCollider s = a as SphereCollider ?? b as SphereCollider;
                    if (s == null) continue;
                    Collider other = s == a ? b : a;
                    Vector3 point = other.Closest(s.transform.position);
                    float gap = (point - s.transform.position).magnitude - s.radius;
                    if (gap > 0 || !Engine.Live(a.gameObject) || !Engine.Live(b.gameObject))
                    {
                        Contacts.Remove((a, b));
                        continue;
                    }
                    // Only OnCollisionEnter is sent, once when a pair starts touching; Unity also
                    // sends OnCollisionStay while they touch and OnCollisionExit when they part.
                    if (Contacts.Add((a, b)))
                    {
                        Send(a.gameObject, new Collision(b, point));
                        Send(b.gameObject, new Collision(a, point));
                    }
                    Rigidbody body = s.GetComponent<Rigidbody>();
                    // Only the sphere's own body is pushed out, and only from a collider without a
                    // Rigidbody, so two bodies can overlap with no bounce, where Unity would
                    // separate them.
                    if (other.GetComponent<Rigidbody>() == null && body != null && s.radius + gap > 1e-5f)
                    {
                        Vector3 n = (s.transform.position - point) / (s.radius + gap);
                        s.transform.position += n * -gap;
                        float inward = Vector3.Dot(body.velocity, n);
                        if (inward < 0) body.velocity -= n * inward;
                    }
                }
            }
        }

        static void Send(GameObject go, Collision collision)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, "OnCollisionEnter", collision);
        }

        /// <summary>
        /// The nearest collider on layerMask that a sphere moved along direction meets, leaving out
        /// those that already touch it where it starts.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction / direction.magnitude;
            foreach (Collider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                if (c.Distance(origin) <= radius) continue;
                float d = 0;
                for (int i = 0; i < 64 && d <= maxDistance; i++)
                {
                    float gap = c.Distance(origin + direction * d) - radius;
                    if (gap < 1e-3f)
                    {
                        if (d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d };
                        break;
                    }
                    d += gap;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
