// Stand-in for the Unity engine, not Unity itself: only the members that the scripts in src/ call, plus
// what a host program needs to run them: scene registration (SceneManager.scenes) and a frame loop (Engine.Frame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class GameObject
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is Behaviour behaviour && behaviour.Live) Engine.Notify(behaviour);
            return component;
        }

        /// <summary>
        /// Only this object's behaviours are notified, so its children's scripts keep running,
        /// unlike Unity, where deactivating a parent deactivates its children in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var behaviour in components.OfType<Behaviour>().Where(b => b.enabled).ToList()) Engine.Notify(behaviour);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new();
        public Vector3 position;
        public Vector3 eulerAngles;

        // The facing turned by eulerAngles.z, counterclockwise positive.
        public Vector3 up => new(-MathF.Sin(eulerAngles.z * MathF.PI / 180f), MathF.Cos(eulerAngles.z * MathF.PI / 180f), 0f);

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This only appends to the parent's child list; the child keeps no parent and is not
        /// removed from a former one, whereas Unity's SetParent moves it.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class Behaviour : Component
    {
        private bool on = true;
        internal bool started;
        internal bool Live => on && gameObject.activeSelf;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject.activeSelf) Engine.Notify(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class SpriteRenderer : Behaviour
    {
        public Color color;
    }

    public class LineRenderer : Behaviour
    {
        public Color startColor, endColor;
        public bool useWorldSpace;
        public float startWidth;
        public int positionCount;
        internal Vector3[] positions;
        public void SetPositions(Vector3[] points) => positions = points;
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);

        // Degrees, positive where `to` lies counterclockwise of `from`.
        public static float SignedAngle(Vector2 from, Vector2 to) =>
            MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180f / MathF.PI;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new(0f, 0f, 1f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color red => new(1f, 0f, 0f);
        public static Color blue => new(0f, 0f, 1f);
        public static Color white => new(1f, 1f, 1f);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public enum KeyCode { Space, M, N, R, X, Z }

    public static class Input
    {
        internal static KeyCode[] down = { };
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        /// <summary>
        /// This writes to standard output rather than to Unity's log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    // The frame loop: the host calls Frame once a frame with the keys pressed on it.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static bool loading, inFrame;

        /// <summary>
        /// No Awake is ever sent here, whereas Unity sends Awake to each script as it is created.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.down = keys;
            inFrame = true;
            foreach (var b in Behaviours())
            {
                if (b.Live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // deltaTime is derived from timeScale and Application.targetFrameRate rather than
            // measured from the frame, as Unity measures it.
            Time.deltaTime = Time.timeScale / Application.targetFrameRate;
            foreach (var b in Behaviours())
            {
                if (b.Live && b.started) Send(b, "Update");
            }
            inFrame = false;
            SceneManager.LoadPending();
        }

        // Drops the old scene's objects, with OnDisable, and builds the new one; its messages wait until it is built.
        internal static void Load(Action build)
        {
            foreach (var b in Behaviours()) if (b.Live) Send(b, "OnDisable");
            objects.Clear();
            loading = true;
            build();
            loading = false;
            foreach (var b in Behaviours()) if (b.Live) Send(b, "OnEnable");
        }

        internal static void Notify(Behaviour b)
        {
            if (!loading) Send(b, b.Live ? "OnEnable" : "OnDisable");
        }

        private static List<Behaviour> Behaviours() => objects.SelectMany(o => o.components).OfType<Behaviour>().ToList();

        private static void Send(Behaviour b, string message) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The host registers the code that builds each scene under its build index.
        public static readonly Dictionary<int, Action> scenes = new();
        private static int active;
        private static int? pending;

        public static Scene GetActiveScene() => new() { buildIndex = active };

        // Inside a frame the load waits for the frame's edge.
        public static void LoadScene(int buildIndex)
        {
            pending = buildIndex;
            // Outside a frame the load happens at once, whereas Unity always completes LoadScene
            // in a later frame.
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending.Value;
            pending = null;
            Engine.Load(scenes[active]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0f, 1f);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.Color color;
    }
}
