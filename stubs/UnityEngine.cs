// Stand-in for the Unity engine: only the types and members that the game's scripts call, with
// Unity's semantics where the scripts rely on them (lifecycle, destroyed objects comparing equal to
// null, Instantiate, scenes). Engine.cs runs the frames and the console player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool Alive => !destroyed;
        static bool Live(Object o) => !(o is null) && o.Alive;
        public static implicit operator bool(Object o) => Live(o);
        public static bool operator ==(Object a, Object b) => Live(a) ? ReferenceEquals(a, b) : !Live(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Transform parent = null) => Engine.Clone(original, parent);
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (!(t.parent is null)) t = t.parent;
            t.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject g in Engine.Objects(true))
            {
                T found = g.GetComponent<T>();
                if (!(found is null)) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, held, active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.roots.Add(this);
            if (Engine.building) { held = true; Engine.built.Add(this); }
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed
            && (transform.parent is null ? !held && Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.Changed(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            return default;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }
        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Finds an active object by name, or by its path from the root when the name has a '/'.</summary>
        public static GameObject Find(string name) =>
            Engine.Objects(true).FirstOrDefault(g => name.Contains('/') ? Engine.PathOf(g) == name.TrimStart('/') : g.name == name);
        /// <summary>
        /// A tag that no object carries gives null here, and any tag string is accepted; Unity
        /// throws when the tag is not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects(true).FirstOrDefault(g => g.tag == tag);
        /// <summary>
        /// An undefined tag gives an empty array in this stub, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects(true).Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool Alive => !(gameObject is null) && gameObject.Alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>What the console's screen command shows of this component, or null.</summary>
        internal virtual string Describe() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && Alive && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        /// <summary>
        /// Only a direct child with exactly that name matches. Unity's Transform.Find also takes a
        /// path such as "a/b" and walks down through the children.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
        /// <summary>The sum of the local positions up the parents.</summary>
        public Vector3 position
        {
            // Parent scale is ignored and there is no rotation. With a parent at (10, 0, 0) scaled
            // by 2, a local (1, 0, 0) gives (11, 0, 0) here but (12, 0, 0) in Unity. The setter
            // subtracts in the same way.
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }
        public void SetAsFirstSibling()
        {
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform is null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent is null) Engine.roots.Add(gameObject); else newParent.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Changed(gameObject, was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, sizeDelta;
        internal override string Describe()
        {
            string s = (offsetMin.x != 0 || offsetMin.y != 0 || offsetMax.x != 0 || offsetMax.y != 0 ? $"offsets {offsetMin} {offsetMax} " : "")
                + (sizeDelta.x != 0 || sizeDelta.y != 0 ? $"size {sizeDelta}" : "");
            return s == "" ? null : s.Trim();
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        /// <summary>Approximate, as in Unity.</summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => 0;
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMax => x + width;
        public float yMax => y + height;
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>A critically damped spring towards target over about smoothTime seconds.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            float x = omega * dt;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = dt > 0 ? (output - target) / dt : 0;
            }
            return output;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed to a portrait screen, with a safe area that covers all of it. Unity
        /// reports the real display and its cut-outs.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static Rect safeArea = new Rect(0, 0, 1080, 1920);
    }

    public static class Input
    {
        internal static readonly bool[] down = new bool[3];
        public static bool GetMouseButtonDown(int button) => down[button];
    }

    public static class Application
    {
        /// <summary>
        /// Starts at 30, where Unity's default is -1, which means the platform's own rate.
        /// </summary>
        public static int targetFrameRate = 30;
        /// <summary>The folder that the setting UNITY_DATA_PATH names, made if missing.</summary>
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "userdata")).FullName;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Resources
    {
        /// <summary>What the example registered, by path.</summary>
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path, Type systemTypeInstance) =>
            assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static string file;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (path != file)
            {
                file = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is ignored, while Unity keeps it on the sprite. The sprite takes the texture's
        /// name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying becomes true whenever a clip is set and stays true until Stop. In Unity, a
        /// clip that does not loop stops by itself at its end.
        /// </summary>
        public void Play() => isPlaying = clip;
        public void Stop() => isPlaying = false;
        internal override string Describe() =>
            $"audio {clip?.name ?? "-"}{(loop ? " loop" : "")} volume {volume:0.##} {(isPlaying ? "playing" : "stopped")}";
    }

    public class Rigidbody : Component { }

    public class CanvasGroup : Behaviour { }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>http(s) through HttpClient, file:// from disk; UNITY_URL_MAP can point a URL prefix elsewhere.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> load;
        readonly string url;

        public WWW(string url)
        {
            this.url = url = Engine.MapUrl(url);
            load = url.StartsWith("file://") ? File.ReadAllBytesAsync(new Uri(url).LocalPath) : http.GetByteArrayAsync(url);
        }
        public bool isDone => load.IsCompleted;
        public string error => isDone && !load.IsCompletedSuccessfully ? load.Exception.GetBaseException().Message : null;
        public string text => Encoding.UTF8.GetString(load.Result);
        /// <summary>The width and height of a PNG, read from its header.</summary>
        public Texture2D texture => new Texture2D(BigEndian(load.Result, 16), BigEndian(load.Result, 20)) { name = Path.GetFileName(url) };
        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        internal override string Describe() => "button";
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        internal override string Describe() => $"text \"{text}\"";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1;
        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize() => ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        internal override string Describe() =>
            $"image {(overrideSprite ?? sprite)?.name ?? "-"}{(fillAmount < 1 ? $" fill {fillAmount:0.##}" : "")}";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
        internal override string Describe() => $"slider {value:0.##}";
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
        internal override string Describe() => $"scrollbar {value:0.###}";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        internal override string Describe() => $"input \"{text}\"";
    }

    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar horizontalScrollbar;
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    /// <summary>Pointer down and up handlers that a scene wires, as Unity's EventTrigger holds them.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent pointerDown = new UnityEvent(), pointerUp = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Swaps scenes at the end of the frame, keeping DontDestroyOnLoad objects.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Not called by the scripts; the namespace that SdkLoader names holds it.</summary>
    public class UnityWebRequest { }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
