// Stand-in for Unity's player loop: MonoBehaviour messages, coroutines, time, input, resources,
// scene loading and logging. The host drives it one frame at a time through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method leaves m null and the call throws; Unity logs that
            // the coroutine couldn't be started.
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            // A coroutine starts here even when the object is inactive; Unity refuses and logs an
            // error instead.
            var c = new Coroutine { owner = this, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal string yieldPhase;
        internal bool done;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // Runs until the next yield; nested routines and coroutines finish before their caller goes on.
        internal void Step()
        {
            waitingOn = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Messages.Report(e, "a coroutine of " + owner.GetType().Name);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine inner && inner.done) continue;
                waitingOn = y;
                yieldFrame = Time.frameCount;
                yieldPhase = World.phase;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }

        // A yield never resumes in the phase it was made in; null and seconds wait for a later frame.
        internal bool Ready(string phase)
        {
            bool later = Time.frameCount > yieldFrame;
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return phase == "end" && (later || yieldPhase != "end");
                case WaitForFixedUpdate _: return phase == "fixed" && later;
                case WaitForSeconds _: return phase == "update" && later && Time.time >= resumeAt - 1e-5f;
                case Coroutine c: return phase == "update" && c.done;
                default: return phase == "update" && later;
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name, public or not, with the given number of parameters.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (cache.TryGetValue((type, name, parameters), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            return cache[(type, name, parameters)] = m;
        }

        internal static object Invoke(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = value == null ? Find(b.GetType(), name, 0) : null;
            if (m == null) m = Find(b.GetType(), name, 1);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, b.GetType().Name + "." + name);
                return null;
            }
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        internal static void Report(Exception e, string where) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + " in " + where + "\n" + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at, bool timed)> pendingDestroys = new List<(Object, float, bool)>();
        internal static bool buildingAssets, deferAwake;
        internal static string phase = "update";
        internal static int version;
        internal static void Changed() => version++;
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (var g in objects.ToArray())
            {
                if (!g.live) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToArray();

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour m) || m.awoken || m.destroyed) return;
            if (deferAwake) { deferred.Add(m); return; }
            m.awoken = true;
            Messages.Invoke(m, "Awake", null);
            if (m.enabled && !m.destroyed) Messages.Invoke(m, "OnEnable", null);
        }

        internal static void Activated(GameObject g)
        {
            Changed();
            if (g.isAsset || g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour m)
                {
                    if (!m.awoken) Awaken(m);
                    else if (m.enabled) Messages.Invoke(m, "OnEnable", null);
                }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activated(t.gameObject);
        }

        // Deactivating an object stops the coroutines of everything under it.
        internal static void Deactivated(GameObject g)
        {
            Changed();
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour m)
                {
                    m.StopAllCoroutines();
                    if (m.awoken && m.enabled) Messages.Invoke(m, "OnDisable", null);
                }
            foreach (var t in g.transform.children.ToArray()) Deactivated(t.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            Changed();
            if (obj is GameObject g)
            {
                foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (var c in g.components.ToArray()) Remove(c);
                g.transform.parentField?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                Remove(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                // Only OnDestroy is sent; Unity sends OnDisable first to an enabled behaviour on
                // an active object.
                if (m.awoken) Messages.Invoke(m, "OnDestroy", null);
            }
            c.OnRemoved();
        }

        internal static void RunCoroutines(string phase)
        {
            World.phase = phase;
            foreach (var m in Live<MonoBehaviour>())
                foreach (var c in m.coroutines.ToArray())
                    if (!c.done && c.Ready(phase)) c.Step();
        }

        internal static void Clear()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            pendingDestroys.Clear();
            deferred.Clear();
            deferAwake = buildingAssets = false;
        }
    }

    /// <summary>What the host calls: one frame at a time, scene loads, and asset building.</summary>
    public static class Host
    {
        public static Action<int> sceneBuilder;
        public static string[] sceneNames = new string[0];
        internal static int? levelToLoad;
        public static bool quitRequested;

        // Objects made while building assets are prefabs: outside the scene, never awake.
        public static void BuildAssets(Action build)
        {
            World.buildingAssets = true;
            try { build(); } finally { World.buildingAssets = false; }
        }

        public static void Reset()
        {
            World.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Clear();
            Physics.contacts.Clear();
            Resources.registry.Clear();
            quitRequested = false;
            levelToLoad = null;
        }

        public static void LoadScene(int index)
        {
            foreach (var g in World.objects.ToArray())
                if (g.transform.parent == null && !g.keepOnLoad) World.DestroyNow(g);
            Application.loadedLevel = index;
            World.deferAwake = true;
            try { sceneBuilder?.Invoke(index); } finally { World.deferAwake = false; }
            foreach (var m in World.deferred.ToArray())
                if (m.gameObject.activeInHierarchy) World.Awaken(m);
            World.deferred.Clear();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var m in World.Live<MonoBehaviour>())
                if (!m.started && m.enabled && m.gameObject.live && !m.destroyed)
                {
                    m.started = true;
                    object r = Messages.Invoke(m, "Start", null);
                    if (r is IEnumerator e) m.StartCoroutine(e);
                }
            // Physics steps exactly once per frame and no FixedUpdate message is sent; Unity runs
            // zero or more fixed steps per frame and calls FixedUpdate on each.
            Physics.Step();
            World.RunCoroutines("fixed");
            SendToStarted("Update");
            World.RunCoroutines("update");
            foreach (var p in World.Live<ParticleSystem>()) p.Simulate();
            foreach (var a in World.Live<Animator>()) a.Tick();
            SendToStarted("LateUpdate");
            World.RunCoroutines("end");
            Input.EndFrame();
            foreach (var d in World.pendingDestroys.ToArray())
                if (!d.timed || Time.time >= d.at - 1e-5f)
                {
                    World.pendingDestroys.Remove(d);
                    World.DestroyNow(d.obj);
                }
            if (levelToLoad is int level)
            {
                levelToLoad = null;
                LoadScene(level);
            }
        }

        static void SendToStarted(string message)
        {
            foreach (var m in World.Live<MonoBehaviour>())
                if (m.started && m.enabled && m.gameObject.live && !m.destroyed) Messages.Invoke(m, message, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        internal static int frameCount;
        public const float fixedStep = 0.02f;
        /// <summary>
        /// Every frame lasts the same scaled step, unlike Unity, where deltaTime is the measured
        /// frame time. At timeScale 0.5, each frame adds 0.02 * 0.5 = 0.01 to Time.time.
        /// </summary>
        public static float deltaTime => fixedStep * timeScale;
    }

    /// <summary>
    /// Only nine codes exist, and their numbers differ from Unity's KeyCode values;
    /// GetMouseButton(2) maps to Mouse0 + 2, which is no defined key, and gives false.
    /// </summary>
    public enum KeyCode { None, A, D, E, S, W, Escape, Mouse0, Mouse1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        // Host side: a key goes down or up before the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => registry[path] = asset;
        /// <summary>
        /// Assets come only from what Register put in the registry, not from Resources folders.
        /// </summary>
        public static Object Load(string path) => registry.TryGetValue(path, out var o) ? o : null;
    }

    public static class Application
    {
        public static bool runInBackground;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName =>
            loadedLevel < Host.sceneNames.Length ? Host.sceneNames[loadedLevel] : loadedLevel.ToString();
        // The new scene is built at the end of this frame.
        public static void LoadLevel(int index) => Host.levelToLoad = index;
        /// <summary>
        /// An unknown name gives index -1, which is queued and loaded like any other index; Unity
        /// logs an error and keeps the current scene.
        /// </summary>
        public static void LoadLevel(string name) => LoadLevel(Array.IndexOf(Host.sceneNames, name));
        public static void Quit()
        {
            // Quit only raises a flag for the host and logs a line; the frame loop does not stop
            // by itself.
            Host.quitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) => output(message?.ToString() ?? "Null");
        public static void LogError(object message) => output("ERROR: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        public static int width = 1024;
        /// <summary>
        /// The size is fixed at 1024 by 768; Unity reports the real window size.
        /// </summary>
        public static int height = 768;
    }
}
