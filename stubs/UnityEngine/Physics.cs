// Stand-in for Unity's physics (plain): Rigidbody, Collider, BoxCollider, WheelCollider, JointSpring,
// Physics, Collision and ForceMode. Bodies move by their velocity and turn by their angular velocity,
// boxes are axis-aligned and sized by lossyScale, raycasts and contact messages follow Unity's rules;
// no gravity, no contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        /// <summary>Slows the turn each step by this fraction a second; 0.05 by default, as in Unity.</summary>
        public float angularDrag { get; set; } = 0.05f;
        /// <summary>Radians a second, at most 7, as Unity's default.</summary>
        internal Vector3 angularVelocity;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>Changes velocity by force / mass over one step; a kinematic body takes no force.</summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
        /// <summary>Changes angular velocity by torque / mass over one step; a kinematic body takes no torque.</summary>
        public void AddTorque(Vector3 torque)
        {
            if (isKinematic) return;
            angularVelocity += torque / mass * Time.deltaTime;
            if (angularVelocity.magnitude > 7) angularVelocity = angularVelocity.normalized * 7;
        }
        /// <summary>Plain: no explosion is simulated.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get => on; set { on = value; Engine.version++; } }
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
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            transform.World(out Vector3 p, out _, out Vector3 s);
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = p - half;
            max = p + half;
        }
    }

    public struct JointSpring { public float spring, damper, targetPosition; }

    /// <summary>Plain values only.</summary>
    public sealed class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float steerAngle { get; set; }
        public float suspensionDistance { get; set; } = 0.3f;
        public float forceAppPointDistance { get; set; }
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000, damper = 4500, targetPosition = 0.5f };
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

        static int boxesVersion = -1;
        static List<BoxCollider> boxes;
        static List<BoxCollider> Boxes()
        {
            if (boxesVersion != Engine.version)
            {
                boxes = Engine.Live<BoxCollider>().Where(b => b.enabled).ToList();
                boxesVersion = Engine.version;
            }
            return boxes;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        /// <summary>The nearest enabled box the ray enters; a box holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Boxes())
            {
                box.Bounds(out Vector3 min, out Vector3 max);
                if (Enter(ray, min, max, out float t) && t <= best)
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
            Vector3 o = ray.origin, d = ray.direction;
            enter = 0;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z) return false;
            float near = 0, far = float.PositiveInfinity;
            if (!Slab(o.x, d.x, min.x, max.x, ref near, ref far) || !Slab(o.y, d.y, min.y, max.y, ref near, ref far) || !Slab(o.z, d.z, min.z, max.z, ref near, ref far)) return false;
            enter = near;
            return near <= far;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return true;
        }

        /// <summary>Moves and turns each non-kinematic body, moves each agent, then sends the contact
        /// messages of boxes that began or go on overlapping.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (body.isKinematic) continue;
                body.transform.position += body.velocity * Time.deltaTime;
                body.angularVelocity *= Math.Max(0, 1 - body.angularDrag * Time.deltaTime);
                Vector3 w = body.angularVelocity;
                if (w.magnitude > 0) body.transform.rotation = Quaternion.AngleAxis(w.magnitude * Time.deltaTime * Mathf.Rad2Deg, w) * body.transform.rotation;
            }
            foreach (AI.NavMeshAgent agent in Engine.Live<AI.NavMeshAgent>()) agent.Move();

            List<BoxCollider> boxes = Boxes();
            int n = boxes.Count;
            var min = new Vector3[n];
            var max = new Vector3[n];
            var bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                boxes[i].Bounds(out min[i], out max[i]);
                bodies[i] = boxes[i].attachedRigidbody;
            }
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var triggers = new List<Action>();
            var collisions = new List<Action>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb) || !Overlap(min[i], max[i], min[j], max[j])) continue;
                    now.Add((a, b));
                    bool began = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (began) triggers.Add(() => { Send(a, ra, "OnTriggerEnter", b); Send(b, rb, "OnTriggerEnter", a); });
                    }
                    else
                    {
                        string message = began ? "OnCollisionEnter" : "OnCollisionStay";
                        collisions.Add(() => { Send(a, ra, message, new Collision(b)); Send(b, rb, message, new Collision(a)); });
                    }
                }
            touching = now;
            // Unity sends a step's trigger messages before its collision messages.
            foreach (Action send in triggers.Concat(collisions)) send();
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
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
