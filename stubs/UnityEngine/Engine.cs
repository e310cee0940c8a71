// Stand-in for the Unity engine (a host program, not rebuilt): the player loop. The console host in
// example/ builds each scene's objects and calls Frame(); everything else Unity does for the
// scripts (Awake/OnEnable/Start/Update/FixedUpdate, coroutines, deferred Destroy and scene loads,
// replies handed from socket threads to the main thread) happens here.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly List<Func<float, bool>> tickers = new List<Func<float, bool>>();
        static float fixedClock;
        internal static string pendingScene;

        /// <summary>Host hooks: what the screen shows, and the parts of a scene built on demand.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static Action<GameObject, bool> OnActiveChanged;
        public static Action<Component, string> OnTextChanged;
        public static Action<Transform> OnMoved;
        public static Func<GameObject, Type, Component> MissingComponent;
        /// <summary>Makes the missing child (by name, or the next by index when name is null); false when it can't.</summary>
        public static Func<Transform, string, bool> MissingChild;
        /// <summary>Builds the named scene's objects; called when a scene load takes effect.</summary>
        public static Action<string> BuildScene;

        public static IEnumerable<GameObject> Roots() { return objects.Where(o => o.alive && o.transform.parent == null).ToList(); }
        public static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject d in Tree(c.gameObject)) yield return d;
        }
        public static IEnumerable<Component> AllComponents() { return Roots().SelectMany(Tree).SelectMany(g => g.components.Where(c => c.alive)).ToList(); }

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static void ActiveChanged(GameObject g, bool v) { OnActiveChanged?.Invoke(g, v); }
        internal static void Moved(Transform t) { OnMoved?.Invoke(t); }
        internal static void Reparented(Transform t) { }
        internal static void TextChanged(Component t, string v) { OnTextChanged?.Invoke(t, v); }

        /// <summary>Runs an action on the frame loop (socket replies, downloads).</summary>
        public static void Post(Action a) { mainThread.Enqueue(a); }
        /// <summary>Steps a tween each frame with the scaled delta time until it returns false.</summary>
        public static void AddTicker(Func<float, bool> step) { tickers.Add(step); }

        /// <summary>Forgets every object (between runs of the host in one process).</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) { g.alive = false; foreach (Component c in g.components) c.alive = false; }
            objects.Clear(); kept.Clear(); doomed.Clear(); coroutines.Clear(); tickers.Clear();
            while (mainThread.TryDequeue(out _)) { }
            pendingScene = null; fixedClock = 0;
            Time.Reset();
            Input.Reset();
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message + " " + FirstFrame(e)); }
        }
        static string FirstFrame(Exception e)
        {
            string trace = e.GetBaseException().StackTrace ?? string.Empty;
            return trace.Split('\n').FirstOrDefault()?.Trim();
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>
        /// Only parameterless methods are called and their return value is dropped, so an
        /// IEnumerator Start never runs as a coroutine here, unlike Unity, which runs it as one.
        /// </summary>
        static void Call(MonoBehaviour b, string method)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                for (Type t = b.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), method)] = m;
            }
            if (m != null) Safe(() => m.Invoke(b, null));
        }
        public static void Invoke(MonoBehaviour b, string method) { Call(b, method); }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.alive && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }
        /// <summary>Adds a component, letting the host set its fields before Awake (as a scene's are).</summary>
        public static Component AddComponent(GameObject g, Type type, Action<Component> configure)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.Attach(g);
            g.components.Add(c);
            configure?.Invoke(c);
            Added(c);
            return c;
        }
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }
        internal static void Enable(GameObject g)
        {
            foreach (MonoBehaviour b in Tree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (b.alive) Wake(b);
        }
        /// <summary>
        /// OnDisable goes to every awoken script in the tree, including disabled ones and children
        /// that were already inactive, unlike Unity, which calls it only on enabled scripts that
        /// were active.
        /// </summary>
        internal static void Disable(GameObject g)
        {
            foreach (MonoBehaviour b in Tree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                coroutines.RemoveAll(c => c.owner == b);
                if (b.awoken) Call(b, "OnDisable");
            }
        }

        internal static void KeepOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) kept.Add(g.transform.root.gameObject);
        }

        internal static void Destroy(Object o) { if (o != null && !doomed.Contains(o)) doomed.Add(o); }
        /// <summary>
        /// Scripts get OnDestroy without OnDisable first, unlike Unity, which disables an active,
        /// enabled script before destroying it.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o is Component c)
            {
                if (c is MonoBehaviour b) { coroutines.RemoveAll(k => k.owner == b); Call(b, "OnDestroy"); }
                c.alive = false;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            if (!g.alive) return;
            foreach (GameObject d in Tree(g).ToList())
            {
                foreach (MonoBehaviour b in d.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.RemoveAll(k => k.owner == b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                d.alive = false;
                foreach (Component k in d.components) k.alive = false;
                objects.Remove(d);
            }
            g.transform.parent = null;
            kept.Remove(g);
        }

        internal static Transform TransformOf(Object o) { return o is GameObject g ? g.transform : ((Component)o).transform; }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(source, parent, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) Rewire(sc, (Component)pair.Value, map);
            if (copy.activeInHierarchy) Enable(copy);
            if (original is GameObject) return copy as T;
            return (T)map[original];
        }
        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name + (parent == null || map.Count == 0 ? "(Clone)" : string.Empty));
            if (map.Count > 0) g.name = source.name;
            g.tag = source.tag;
            g.active = false;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => c.alive && !(c is Transform)))
            {
                Component k = (Component)Activator.CreateInstance(c.GetType());
                k.Attach(g);
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children.ToList())
                Copy(child.gameObject, g.transform, map);
            g.active = source.active;
            return g;
        }
        /// <summary>
        /// Every field, private ones included, is copied by reference, except references into the
        /// copied tree and arrays of Objects. Unity's Instantiate differs: it copies only
        /// serialized fields and gives a copied List its own instance.
        /// </summary>
        static void Rewire(Component source, Component copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "awoken" || f.Name == "started") continue;
                    object v = f.GetValue(source);
                    if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
                    else if (v is Array a && a.GetType().GetElementType().IsSubclassOf(typeof(Object)))
                    {
                        Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) b.SetValue(a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out object m) ? m : a.GetValue(i), i);
                        v = b;
                    }
                    f.SetValue(copy, v);
                }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.routine == routine).ToList()) c.done = true; }
        internal static void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        internal static void StopCoroutines(MonoBehaviour owner) { foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList()) c.done = true; }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Safe(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.wait = y;
            c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.frame = Time.frameCount;
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.resumeAt;
                case WWW w: return !endOfFrame && w.isDone;
                case Coroutine inner: return !endOfFrame && inner.done;
                default: return !endOfFrame && Time.frameCount > c.frame;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.owner.alive && Ready(c, endOfFrame)) Advance(c);
            coroutines.RemoveAll(c => c.done || !c.owner.alive);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Roots().SelectMany(Tree).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().Where(b => b.alive && b.enabled && b.awoken)).ToList();
        }

        /// <summary>One frame of dt real seconds (scaled by Time.timeScale for game time).</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            while (mainThread.TryDequeue(out Action a)) Safe(a);
            foreach (MonoBehaviour b in Running()) if (!b.started && b.alive) { b.started = true; Call(b, "Start"); }
            fixedClock += Time.deltaTime;
            bool fixedStep = fixedClock >= Time.fixedDeltaTime;
            while (fixedClock >= Time.fixedDeltaTime)
            {
                fixedClock -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running()) if (b.alive && b.started) Call(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in Running()) if (b.alive && b.started) Call(b, "Update");
            RunCoroutines(false);
            foreach (Func<float, bool> t in tickers.ToList()) { bool more = true; Safe(() => more = t(Time.deltaTime)); if (!more) tickers.Remove(t); }
            RunCoroutines(true);
            // A press or release stays readable until a fixed step has seen it (FixedUpdate reads it too).
            if (fixedStep) Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in Roots().Where(g => !kept.Contains(g))) DestroyNow(g);
                SceneManagement.SceneManager.active = scene;
                Output("[scene] " + scene);
                BuildScene?.Invoke(scene);
            }
            foreach (Object o in doomed.ToList()) DestroyNow(o);
            doomed.Clear();
        }

        /// <summary>Calls OnApplicationQuit on every script, as Unity does when the player closes.</summary>
        public static void Quit() { foreach (MonoBehaviour b in Running()) Call(b, "OnApplicationQuit"); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
