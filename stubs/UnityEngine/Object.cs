// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (with
// coroutines), Transform and RectTransform. The object tree, component look-ups, activation,
// destruction and cloning behave as Unity documents them; Engine runs the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        static bool IsNull(Object o) => o is null || o.destroyed;
        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the bare name in this stub; Unity appends the type in parentheses, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }

        /// <summary>Host-facing: the components of that type on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation);

        static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.prefab = false;
            Engine.version++;
            if (position.HasValue) copy.transform.localPosition = position.Value;
            if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Engine.Activated(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag };
            copy.activeSelf_ = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) ((RectTransform)copy.transform).sizeDelta = r.sizeDelta;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParentLocal(copy.transform);
            return copy;
        }

        /// <summary>Copies every field of an engine component, and the serialized fields (public or
        /// [SerializeField]) of a script; references into the copied tree point at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other value is shared by reference between the original and the copy in this
            // stub, including a Dictionary or an instance of a plain class held in a public field.
            // Unity instead builds new instances of [Serializable] classes, and leaves types it
            // cannot serialize, such as Dictionary, as the new script's initializer made them.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool prefab;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.objects.Add(this);
            Engine.version++;
        }

        /// <summary>Host-facing: keeps this tree out of the scene, as a prefab asset: its scripts get no
        /// messages and Find does not see it; Instantiate makes live copies.</summary>
        public GameObject AsPrefab() { prefab = true; Engine.version++; return this; }
        internal bool inScene => !destroyed && !transform.root.gameObject.prefab;

        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            Engine.version++;
            if (value && !was && activeInHierarchy) Engine.Activated(this);
            if (!value && was) Engine.Deactivated(this);
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type t)
        {
            Component c = Attach((Component)Activator.CreateInstance(t, true));
            Engine.Added(c);
            return c;
        }
        internal Component Attach(Component c) { c.go = this; components.Add(c); Engine.version++; return c; }

        static IEnumerable<GameObject> Live => Engine.objects.Where(g => g.inScene && g.activeInHierarchy);
        /// <summary>
        /// The whole string is compared with each name here, so "Parent/Child" finds only an object
        /// literally named that; Unity reads a '/' in it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined just finds nothing in this stub, unlike Unity, which throws
        /// for a tag missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();

        /// <summary>Calls the named method, whatever its access, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) Engine.Message(m, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        /// <summary>This object's and its active descendants' components of that type.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                found.AddRange(t.GetComponents<T>());
                foreach (Transform c in t.children) Walk(c);
            }
            Walk(transform);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        /// <summary>
        /// Setting this only flips the flag. No OnEnable or OnDisable message follows in this stub,
        /// unlike Unity, which sends them to a MonoBehaviour whose object is active.
        /// </summary>
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        /// <summary>The engine's messages to this script, found once by name.</summary>
        internal readonly Dictionary<string, Action> calls = new Dictionary<string, Action>();
        internal object argument;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.Log($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(routine);
            routines.Add(c);
            Engine.Step(this, c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionV;
        internal Quaternion localRotation = Quaternion.identity;
        internal Vector3 localScaleV = Vector3.one;

        public Vector3 localPosition { get => localPositionV; set => localPositionV = value; }
        public Vector3 localScale { get => localScaleV; set => localScaleV = value; }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale { get { World(out _, out _, out Vector3 s); return s; } }

        public Vector3 position
        {
            get { World(out Vector3 p, out _, out _); return p; }
            set => localPositionV = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get { World(out _, out Quaternion r, out _); return r; }
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>The world position, rotation and scale, in one walk up the tree.</summary>
        internal void World(out Vector3 pos, out Quaternion rot, out Vector3 scale)
        {
            if (parentT is null)
            {
                pos = localPositionV;
                rot = localRotation;
                scale = localScaleV;
                return;
            }
            parentT.World(out Vector3 pp, out Quaternion pr, out Vector3 ps);
            pos = pp + pr * Vector3.Scale(ps, localPositionV);
            rot = pr * localRotation;
            scale = Vector3.Scale(ps, localScaleV);
        }
        internal Vector3 TransformPoint(Vector3 p)
        {
            World(out Vector3 pos, out Quaternion rot, out Vector3 scale);
            return pos + rot * Vector3.Scale(scale, p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            World(out Vector3 pos, out Quaternion rot, out Vector3 s);
            Vector3 local = Quaternion.Inverse(rot) * (p - pos);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        /// <summary>Keeps the world position, rotation and scale, as Unity does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            SetParentLocal(p);
            position = pos;
            rotation = rot;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            localScaleV = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            if (!was && gameObject.activeInHierarchy) Engine.Activated(gameObject);
            if (was && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
        }
        internal void SetParentLocal(Transform p)
        {
            Engine.version++;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 1e-6f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    /// <summary>A Transform whose position is in screen pixels; sizeDelta is its rectangle's size.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal object waiting;
        internal double resumeAt;
        internal int ranFrame = -1;
        internal bool done;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.realtime + time; }
        public override bool keepWaiting => Time.realtime < until - 1e-9;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// The limits passed to the constructor are discarded in this stub; Unity's RangeAttribute
    /// keeps them in public min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
