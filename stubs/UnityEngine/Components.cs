// Stand-in for Unity's camera, audio, rendering, texture and screenshot types (plain: nothing is
// drawn or played) and for UnityEngine.SceneManagement (scenes load at the start of the next frame).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public float farClipPlane { get; set; } = 1000;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>A perspective ray through that pixel, with a 60 degree vertical field of view.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Sin(30 * Mathf.Deg2Rad) / Mathf.Cos(30 * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * aspect, (pos.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Host-facing: a clip of samples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>Plain: no sound.</summary>
        public void PlayOneShot(AudioClip clip) { }
    }
    public sealed class AudioListener : Behaviour { }
    public sealed class Canvas : Behaviour { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }
    public class Renderer : Component
    {
        Material own;
        public bool enabled { get; set; } = true;
        public Material material { get => own ??= new Material(); set => own = value; }
    }
    public class MeshRenderer : Renderer { }
    public sealed class Mesh : Object
    {
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
    }
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture
    {
        readonly int width, height;
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>Host-facing: fills a pixel.</summary>
        public void SetPixel(int x, int y, Color color) => pixels[Wrap(y, height) * width + Wrap(x, width)] = color;
        /// <summary>Coordinates outside the texture repeat, Unity's default wrap mode.</summary>
        public Color GetPixel(int x, int y) => pixels[Wrap(y, height) * width + Wrap(x, width)];
        static int Wrap(int v, int n) => ((v % n) + n) % n;
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank placeholder file, making its folder when missing; a relative name
        /// lands in persistentDataPath, as on a phone.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[0]);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>0.9 while the scene loads, as Unity reports before activation; 1 once it is active.</summary>
        public float progress => isDone ? 1 : 0.9f;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public class SceneManager
    {
        static int active;
        static int? pending;
        static AsyncOperation operation;
        /// <summary>Raised once a scene is active; the host builds its objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
            return operation = new AsyncOperation();
        }

        /// <summary>Destroys every object of the old scene, then raises sceneLoaded.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            foreach (GameObject g in Engine.objects.Where(g => g.inScene && g.transform.parent is null).ToList()) Engine.DestroyNow(g);
            active = pending.Value;
            pending = null;
            operation.isDone = true;
            Engine.hostMode = true;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            Engine.hostMode = false;
        }

        internal static void Reset()
        {
            active = 0;
            pending = null;
            sceneLoaded = null;
        }
    }
}
