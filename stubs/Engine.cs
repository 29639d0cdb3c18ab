// Stand-in for the Unity player: runs the frames (Awake, OnEnable, Start, Update, coroutines,
// Invoke, scene loads) and reads the console commands that stand in for a player's touches.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneName, pendingScene;
        internal static bool building;
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
        }

        /// <summary>A method found by name, private ones of base classes included.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            try { Method(b.GetType(), name)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Awake once, then OnEnable unless the object is no longer active.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.isActiveAndEnabled && !b.live) { b.live = true; Call(b, "OnEnable"); }
        }

        static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
                if (!g.activeInHierarchy) return;
            }
            foreach (Transform child in g.transform) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>After an object's activity may have changed: wakes what became active, stops what did not stay.</summary>
        internal static void Changed(GameObject g, bool wasActive)
        {
            if (!wasActive && g.activeInHierarchy) Activate(g);
            if (!wasActive || g.activeInHierarchy) return;
            foreach (MonoBehaviour b in Objects(false).SelectMany(o => o.components.OfType<MonoBehaviour>()))
                if (b.live && !b.isActiveAndEnabled) b.live = false;
            // Coroutines of a merely disabled component stop here too, whereas Unity stops
            // coroutines when the object is deactivated or destroyed, not when the component is
            // disabled.
            routines.RemoveAll(r => !r.owner.isActiveAndEnabled);
        }

        /// <summary>Every object in the world in hierarchy order; activeOnly skips inactive subtrees.</summary>
        internal static IEnumerable<GameObject> Objects(bool activeOnly)
        {
            foreach (GameObject root in roots.ToList())
                if (!activeOnly || root.activeInHierarchy)
                    foreach (GameObject g in Walk(root, activeOnly)) yield return g;
        }

        static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly)
        {
            yield return g;
            foreach (Transform child in g.transform)
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (GameObject x in Walk(child.gameObject, activeOnly)) yield return x;
        }

        /// <summary>Names from the root down; a later sibling of the same name gets #N, N counting from 1.</summary>
        internal static string PathOf(GameObject g)
        {
            Transform parent = g.transform.parent;
            if (parent is null) return g.name;
            int same = parent.children.TakeWhile(c => c != g.transform).Count(c => c.name == g.name);
            return PathOf(parent.gameObject) + "/" + g.name + (same > 0 ? "#" + same : "");
        }

        /// <summary>An object at a path from its root, active or not.</summary>
        internal static GameObject Get(string path) => Objects(false).FirstOrDefault(g => PathOf(g) == path);

        static void Destroy(GameObject g)
        {
            // Objects destroyed here get no OnDisable or OnDestroy call, which Unity makes.
            foreach (GameObject x in Walk(g, false)) x.destroyed = true;
            if (g.transform.parent is null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
        }

        /// <summary>Instantiate: clones the hierarchy, copies component fields of value, string, enum and engine-object
        /// types (pointing references into the clone at the clones), then activates it.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject Copy(GameObject s, Transform p)
            {
                var g = new GameObject(s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = s.tag };
                g.active = p is null ? false : s.active;
                if (!(p is null)) g.transform.SetParent(p, false);
                map[s] = g;
                map[s.transform] = g.transform;
                foreach (Component c in s.components.Where(c => !(c is Transform)))
                    map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
                foreach (Transform child in s.transform) Copy(child.gameObject, g.transform);
                return g;
            }
            GameObject clone = Copy(source, null);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) != 0) continue;
                        object v = f.GetValue(pair.Key);
                        if (v is Object o) f.SetValue(pair.Value, map.TryGetValue(o, out Object inClone) ? inClone : o);
                        else if (v == null || v is string || f.FieldType.IsValueType) f.SetValue(pair.Value, v);
                    }
            if (!(parent is null)) clone.transform.SetParent(parent, false);
            clone.SetActive(source.active);
            return clone;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { routines.Remove(r); return; }
            }
            catch (Exception e) { routines.Remove(r); Debug.LogError(e); return; }
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        static bool Ready(Routine r) => r.wait switch
        {
            WaitForSeconds _ => Time.time >= r.until,
            WaitUntil u => u.predicate(),
            WWW www => www.isDone,
            _ => true,
        };

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        /// <summary>Runs the action on the main thread in the next frame; callable from any thread.</summary>
        internal static void Post(Action action) => posted.Enqueue(action);

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action action); n--) action();
            List<MonoBehaviour> live = Objects(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.frame < Time.frameCount && Ready(r)) Step(r);
            foreach (var due in invokes.Where(i => Time.time >= i.time).ToList())
            {
                invokes.Remove(due);
                if (due.owner) Call(due.owner, due.method);
            }
            Array.Clear(Input.down);
            if (pendingScene != null) Load(pendingScene);
        }

        /// <summary>Builds a scene with activation held back, then activates its objects in creation order.</summary>
        internal static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject g in roots.Where(g => !g.keep).ToList()) Destroy(g);
            sceneName = name;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            List<GameObject> made = built.ToList();
            built.Clear();
            foreach (GameObject g in made) g.held = false;
            foreach (GameObject g in made) if (roots.Contains(g)) Activate(g);
        }

        /// <summary>A fresh start: no objects, time at 0, settings read again.</summary>
        internal static void Start(string firstScene)
        {
            foreach (GameObject g in roots.ToList()) Destroy(g);
            routines.Clear();
            invokes.Clear();
            posted.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.file = null;
            float[] m = (Environment.GetEnvironmentVariable("UNITY_SAFE_AREA") ?? "0,0,0,0").Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Screen.safeArea = new Rect(m[0], m[3], Screen.width - m[0] - m[2], Screen.height - m[1] - m[3]);
            Load(firstScene);
        }

        /// <summary>UNITY_URL_MAP holds FROM=TO pairs split by ';': a URL starting with FROM starts with TO instead.</summary>
        internal static string MapUrl(string url)
        {
            foreach (string pair in (Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fromTo = pair.Split('=', 2);
                if (url.StartsWith(fromTo[0])) return fromTo[1] + url.Substring(fromTo[0].Length);
            }
            return url;
        }

        static T Active<T>(string path) => Objects(true).FirstOrDefault(g => PathOf(g) == path) is GameObject g && g.GetComponent<T>() is T c ? c
            : throw new ArgumentException($"no active {typeof(T).Name} at {path}");

        /// <summary>One console command; answers the seconds to wait before the next one, or -1 to quit.</summary>
        internal static float Command(string line)
        {
            string[] p = line.Trim().Split(' ', 3);
            switch (p[0])
            {
                case "click": Active<Button>(p[1]).onClick.Invoke(); break;
                case "type": Active<InputField>(p[1]).text = p.Length > 2 ? p[2] : ""; break;
                case "slide": Active<Slider>(p[1]).value = float.Parse(p[2], CultureInfo.InvariantCulture); break;
                case "drag":
                    EventTrigger trigger = Active<EventTrigger>(p[1]);
                    trigger.pointerDown.Invoke();
                    trigger.GetComponent<ScrollRect>().horizontalScrollbar.value = float.Parse(p[2], CultureInfo.InvariantCulture);
                    trigger.pointerUp.Invoke();
                    break;
                case "mouse": Input.down[int.Parse(p[1])] = true; break;
                case "wait": return float.Parse(p[1], CultureInfo.InvariantCulture);
                case "screen": Console.Write(ScreenText()); break;
                case "quit": return -1;
                case "": break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            return 0;
        }

        /// <summary>The active objects with their texts, sprites, fills, values and audio state.</summary>
        internal static string ScreenText()
        {
            var text = new StringBuilder($"-- scene {sceneName}\n");
            foreach (GameObject g in Objects(true).Where(g => !PathOf(g).StartsWith("[")))
            {
                string shown = string.Join("; ", g.components.Select(c => c.Describe()).Where(d => d != null));
                text.AppendLine(PathOf(g) + (shown == "" ? "" : "  " + shown));
            }
            return text.ToString();
        }

        /// <summary>The player: frames in real time, commands from standard input until quit or its end.</summary>
        internal static void RunConsole(string firstScene)
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();
            Start(firstScene);
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, resume = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                while (now >= resume && commands.TryTake(out string line))
                {
                    float wait;
                    try { wait = Command(line); }
                    catch (Exception e) { Console.WriteLine(e.Message); wait = 0; }
                    if (wait < 0) return;
                    resume = now + wait;
                }
                if (now >= resume && commands.IsCompleted) return;
                Frame((float)(now - last));
                last = now;
                Thread.Sleep(15);
            }
        }
    }
}
