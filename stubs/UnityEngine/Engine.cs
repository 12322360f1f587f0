// Stand-in for the Unity player loop and its small static services: Engine (host-facing: runs
// frames in Unity's order and resets the world), Time, Input, Screen, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-facing: the engine's frame loop. A frame runs, in order: a pending scene load,
    /// ad answers due, Awake, Start, FixedUpdate, the physics step, mouse messages, Update,
    /// coroutines, then destruction (OnDestroy to each script that had its Awake).</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>True between frames and while the host builds a scene: Awake then waits for the next frame.</summary>
        internal static bool hostMode = true;
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<(int frame, Action act)> later = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Clears every object and all engine state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            version++;
            doomed.Clear();
            later.Clear();
            hostMode = true;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManager.Reset();
            Application.Reset();
            Random.InitState(0);
            Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.MobileAds.Reset();
            AppLovin.Reset();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void Frame()
        {
            hostMode = false;
            Time.frameCount++;
            SceneManager.LoadPending();
            foreach (var item in later.Where(l => l.frame < Time.frameCount).ToList())
            {
                later.Remove(item);
                Guard(item.act);
            }
            foreach (MonoBehaviour m in Scripts()) if (!m.awoken && Live(m)) Awake(m);
            foreach (MonoBehaviour m in Scripts()) if (m.awoken && !m.started && m.enabled && Live(m)) { m.started = true; Message(m, "Start"); }
            foreach (MonoBehaviour m in Scripts()) if (Ready(m)) Message(m, "FixedUpdate");
            Physics.Step();
            Input.SendMouseMessages();
            foreach (MonoBehaviour m in Scripts()) if (Ready(m)) Message(m, "Update");
            foreach (MonoBehaviour m in Scripts())
                foreach (Coroutine c in m.routines.ToList())
                    if (Live(m) && !c.done && c.ranFrame != Time.frameCount && Due(c)) Step(m, c);
            foreach (var item in doomed.Where(d => d.at <= Time.timeD + 1e-9).ToList())
            {
                doomed.Remove(item);
                DestroyNow(item.obj);
            }
            Input.EndFrame();
            Time.Advance();
            hostMode = true;
        }

        /// <summary>Bumped by every change to which objects and components are live, so that the
        /// lists below are rebuilt only then.</summary>
        internal static int version;
        static readonly Dictionary<Type, (int version, IList list)> live = new Dictionary<Type, (int, IList)>();
        /// <summary>The components of that type on active scene objects, in creation order.</summary>
        internal static List<T> Live<T>()
        {
            if (live.TryGetValue(typeof(T), out var cached) && cached.version == version) return (List<T>)cached.list;
            var found = new List<T>();
            foreach (GameObject g in objects)
                if (g.inScene && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t && !c.destroyed) found.Add(t);
            live[typeof(T)] = (version, found);
            return found;
        }
        static List<MonoBehaviour> Scripts() => Live<MonoBehaviour>();
        static bool Live(MonoBehaviour m) => !m.destroyed && m.gameObject.inScene && m.gameObject.activeInHierarchy;
        static bool Ready(MonoBehaviour m) => m.started && m.enabled && Live(m);

        static void Awake(MonoBehaviour m) { m.awoken = true; Message(m, "Awake"); }

        /// <summary>A script added during a frame wakes at once; one the host adds wakes next frame.</summary>
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m && !hostMode && c.gameObject.inScene && c.gameObject.activeInHierarchy) Awake(m);
        }

        internal static void Activated(GameObject g)
        {
            if (hostMode || !g.inScene || !g.activeInHierarchy) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) if (!m.awoken) Awake(m);
            foreach (Transform child in g.transform.children.ToList()) Activated(child.gameObject);
        }

        /// <summary>Coroutines stop when their object leaves the active hierarchy.</summary>
        internal static void Deactivated(GameObject g)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) m.routines.Clear();
            foreach (Transform child in g.transform.children) Deactivated(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t) => doomed.Add((obj, Time.timeD + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList()) Message(m, "OnDestroy");
                foreach (Component c in g.components) { c.destroyed = true; (c as MonoBehaviour)?.routines.Clear(); }
                g.transform.SetParentLocal(null);
                g.destroyed = true;
                objects.Remove(g);
                version++;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m && m.awoken) Message(m, "OnDestroy");
                c.destroyed = true;
                (c as MonoBehaviour)?.routines.Clear();
                c.gameObject.components.Remove(c);
                version++;
            }
        }

        /// <summary>Runs an answer (an ad's, say) at the start of the next frame, never inside the call.</summary>
        internal static void Later(Action act) => later.Add((Time.frameCount, act));

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        internal static void Message(MonoBehaviour m, string name, object arg = null)
        {
            if (!m.calls.TryGetValue(name, out Action call))
            {
                MethodInfo method = FindMethod(m.GetType(), name);
                if (method == null) call = null;
                else if (method.GetParameters().Length == 0) call = (Action)Delegate.CreateDelegate(typeof(Action), m, method);
                else call = () => method.Invoke(m, new[] { m.argument });
                m.calls[name] = call;
            }
            if (call == null) return;
            m.argument = arg;
            Guard(call);
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in Unity.</summary>
        static void Guard(Action act)
        {
            try { act(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        static bool Due(Coroutine c) => c.waiting switch
        {
            WaitForSeconds _ => Time.timeD >= c.resumeAt - 1e-9,
            CustomYieldInstruction y => !y.keepWaiting,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        internal static void Step(MonoBehaviour m, Coroutine c)
        {
            c.ranFrame = Time.frameCount;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; m.routines.Remove(c); return; }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
        }
    }

    public class Time
    {
        internal static double timeD, realtime;
        public static float time => (float)timeD;
        /// <summary>Every frame lasts 0.02 s times timeScale, in Update and FixedUpdate alike.</summary>
        public static float deltaTime => 0.02f * timeScale;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
        internal static void Advance() { timeD += 0.02 * timeScale; realtime += 0.02; }
        internal static void Reset() { timeD = realtime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, G = 103, K = 107, P = 112, S = 115, T = 116, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public struct Touch { public Vector2 position { get; set; } }

    /// <summary>Set by the host: a key or button it presses counts as down during the next frame only.</summary>
    public class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !buttons[button]) buttonsDown[button] = true;
            if (!pressed && buttons[button]) buttonsUp[button] = true;
            buttons[button] = pressed;
        }
        public static void SetTouches(params Vector2[] positions) => touches = positions.Select(p => new Touch { position = p }).ToArray();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        /// <summary>-1, 0 or 1: "Horizontal" from A/D or the side arrows, "Vertical" from S/W or the up and down arrows.</summary>
        public static float GetAxis(string axisName)
        {
            bool neg = axisName == "Horizontal" ? GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) : GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow);
            bool pos = axisName == "Horizontal" ? GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) : GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow);
            return (pos ? 1 : 0) - (neg ? 1 : 0);
        }
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>A press sends OnMouseDown to the collider under the pointer.</summary>
        internal static void SendMouseMessages()
        {
            if (!buttonsDown[0] || Camera.main is null) return;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out RaycastHit hit))
                hit.collider.gameObject.SendMessage("OnMouseDown");
        }
        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(buttonsDown);
            Array.Clear(buttonsUp);
        }
        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            Array.Clear(buttons);
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public sealed class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public class Application
    {
        static string dataFolder;
        /// <summary>A folder in the user's home, made on first use; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", productName);
                    Directory.CreateDirectory(dataFolder);
                }
                return dataFolder;
            }
            set => dataFolder = value;
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static string productName => "Game";
        /// <summary>The package name, Unity's default for the product.</summary>
        public static string identifier => "com.DefaultCompany." + productName;
        /// <summary>Reachable unless the host says not.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The last address OpenURL was given.</summary>
        public static string openedURL { get; private set; }
        public static void OpenURL(string url)
        {
            openedURL = url;
            Console.WriteLine("[OpenURL] " + url);
        }
        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            openedURL = null;
        }
    }

    public class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        internal static void LogException(Exception e) => Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
    }
}
