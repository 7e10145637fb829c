// Stand-in for Unity's physics, kept plain: a Rigidbody integrates gravity and added forces at
// fixed steps; sphere and box colliders report OnCollisionEnter/OnTriggerEnter to the scripts on
// both objects, and a solid contact bounces by the materials' bounciness.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Rigidbody : Component
    {
        internal Vector3 force;
        /// <summary>
        /// angularVelocity and angularDrag are held but never applied, so a body never spins here,
        /// unlike Unity.
        /// </summary>
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }

        internal bool Moves { get { return !isKinematic && gameObject.activeInHierarchy; } }
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();
        public Vector3 center;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.zero); } }
        internal bool Live { get { return _enabled && gameObject.activeInHierarchy && !destroyed; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1) * 2 - Vector3.one)));
                return b;
            }
        }

        /// <summary>The point of the box nearest to p, in world space.</summary>
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p) - center, h = size * 0.5f;
            return transform.TransformPoint(center + new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z)));
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            List<Collider> colliders = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => b.Moves))
            {
                body.velocity += ((body.useGravity ? gravity : Vector3.zero) + body.force) * dt;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
                body.force = Vector3.zero;
                // Only the moving body's own live sphere colliders are tested, against spheres and
                // boxes; box against box and other shapes never make contact in this stub, unlike
                // Unity.
                List<SphereCollider> own = body.GetComponentsInChildren<SphereCollider>().Where(c => c.Live).ToList();
                float step = own.Count == 0 ? 1 : own.Min(c => c.WorldRadius) * 0.5f;
                int n = Mathf.Clamp(Mathf.CeilToInt(body.velocity.magnitude * dt / step), 1, 100);
                for (int i = 0; i < n && body.Moves; i++)
                {
                    body.transform.position += body.velocity * (dt / n);
                    foreach (SphereCollider mine in own)
                        foreach (Collider other in colliders)
                            if (other.attachedRigidbody != body && Contact(mine, other, out Vector3 normal, out float depth, out Vector3 point))
                                Touch(body, mine, other, normal, depth, point, now);
                }
            }
            touching.RemoveWhere(p => !now.Contains(p));
        }

        static bool Contact(SphereCollider s, Collider other, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 c = s.transform.TransformPoint(s.center);
            float r = s.WorldRadius;
            if (other is SphereCollider o)
            {
                Vector3 oc = o.transform.TransformPoint(o.center);
                point = oc + (c - oc).normalized * o.WorldRadius;
                normal = (c - oc).normalized;
                depth = r + o.WorldRadius - (c - oc).magnitude;
            }
            else if (other is BoxCollider box)
            {
                point = box.Closest(c);
                normal = (c - point).normalized;
                if (normal == Vector3.zero) normal = (c - box.bounds.center).normalized;
                depth = r - (c - point).magnitude;
            }
            else { normal = point = Vector3.zero; depth = -1; }
            return depth > 0;
        }

        static void Touch(Rigidbody body, SphereCollider mine, Collider other, Vector3 normal, float depth, Vector3 point, HashSet<(Collider, Collider)> now)
        {
            var pair = (mine, other);
            now.Add(pair);
            bool entered = touching.Add(pair);
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 relative = body.velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
            if (!mine.isTrigger && !other.isTrigger)
            {
                body.transform.position += normal * depth;
                float into = Vector3.Dot(body.velocity, normal);
                if (into < 0)
                {
                    float bounce = (mine.material.bounciness + other.material.bounciness) / 2;
                    body.velocity -= normal * into * (1 + bounce);
                }
            }
            if (!entered) return;
            // Only Enter messages are sent, on the first step of a touch; Unity also sends the
            // Stay and Exit messages.
            string message = mine.isTrigger || other.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
            var contact = new[] { new ContactPoint { point = point, normal = normal } };
            Deliver(mine.gameObject, message, other, new Collision { collider = other, relativeVelocity = relative, contacts = contact });
            Deliver(other.gameObject, message, mine, new Collision { collider = mine, relativeVelocity = -relative, contacts = contact });
        }

        static void Deliver(GameObject g, string message, Collider other, Collision collision)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                if (m.isActiveAndEnabled) Engine.Call(m, message, message == "OnTriggerEnter" ? (object)other : collision, true);
        }
    }
}
