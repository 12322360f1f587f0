// Stand-in for Unity's physics (plain): Rigidbody, Collider, BoxCollider, WheelCollider, JointSpring,
// Physics, Collision and ForceMode. Bodies move by their velocity, boxes are axis-aligned and sized
// by lossyScale, raycasts and contact messages follow Unity's rules; no gravity, no rotation solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>Changes velocity by force / mass over one step.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass * Time.deltaTime;
        /// <summary>Plain: no rotation is simulated.</summary>
        public void AddTorque(Vector3 torque) { }
        /// <summary>Plain: no explosion is simulated.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
    }

    /// <summary>An axis-aligned box around its transform's position, sized by lossyScale.</summary>
    public class BoxCollider : Collider
    {
        internal Vector3 min => transform.position - Half;
        internal Vector3 max => transform.position + Half;
        Vector3 Half { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; } }
    }

    public struct JointSpring { public float spring, damper, targetPosition; }

    /// <summary>Plain values only.</summary>
    public sealed class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float steerAngle { get; set; }
        public float suspensionDistance { get; set; } = 0.3f;
        public float forceAppPointDistance { get; set; }
        public JointSpring suspensionSpring { get; set; }
        public float sprungMass => attachedRigidbody is Rigidbody r ? r.mass / 4 : 0;
    }

    public class Collision
    {
        readonly Collider other;
        internal Collision(Collider other) { this.other = other; }
        /// <summary>The other side: its Rigidbody's object when it has one, as in Unity.</summary>
        public GameObject gameObject => transform.gameObject;
        public Transform transform => (other.attachedRigidbody as Component ?? other).transform;
    }

    public class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching.Clear();
        }

        static List<BoxCollider> Boxes() => Engine.objects.Where(g => g.inScene && g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        /// <summary>The nearest enabled box the ray enters; a box holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Boxes())
            {
                if (Enter(ray, box.min, box.max, out float t) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * t };
                }
            }
            return found;
        }

        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float enter)
        {
            enter = 0;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            if (Enumerable.Range(0, 3).All(i => o[i] >= lo[i] && o[i] <= hi[i])) return false;
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            enter = near;
            return near <= far;
        }

        /// <summary>Moves each non-kinematic body and each agent, then sends the contact messages of
        /// boxes that began or go on overlapping.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;
            foreach (AI.NavMeshAgent agent in Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.GetComponents<AI.NavMeshAgent>()).ToList())
                agent.Move();

            List<BoxCollider> boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    bool began = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (began) { Send(a, ra, "OnTriggerEnter", b); Send(b, rb, "OnTriggerEnter", a); }
                    }
                    else
                    {
                        string message = began ? "OnCollisionEnter" : "OnCollisionStay";
                        Send(a, ra, message, new Collision(b));
                        Send(b, rb, message, new Collision(a));
                    }
                }
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour m in self.GetComponents<MonoBehaviour>()) Engine.Message(m, message, arg);
            if (body != null && body.gameObject != self.gameObject)
                foreach (MonoBehaviour m in body.GetComponents<MonoBehaviour>()) Engine.Message(m, message, arg);
        }
    }
}
