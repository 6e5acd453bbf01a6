// Stand-in for the Unity player loop: object registry, life-cycle messages, coroutines, Invoke,
// the fixed 1/30 s frame step, scene loading through the host's scene table, and the printed
// changes a player would see. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    public static class Runtime
    {
        /// <summary>
        /// Every frame advances game time by this fixed step times Time.timeScale, unlike Unity,
        /// where frame length varies.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<Task> pendingTasks = new List<Task>();
        static int building;
        static string requestedScene;
        static Action requestedSceneDone;

        /// <summary>Every line a player would see change; tests read it, the host prints it.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        /// <summary>The host's scene table: whether a key is known, and how to build it.</summary>
        public static Func<string, bool> HasScene = k => false;
        public static Action<string> BuildScene = k => { };
        public static bool QuitRequested;
        public static string ActiveScene = "";
        public static int FrameCount;
        public static float TimeNow, UnscaledTime, SceneStartTime;

        public static void Emit(string line, bool change = false)
        {
            if (building > 0 && change) return;
            Lines.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>Clears every object and all engine state, as at a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); watches.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            lock (pendingTasks) pendingTasks.Clear();
            Lines.Clear(); Exceptions.Clear();
            requestedScene = null; requestedSceneDone = null; QuitRequested = false; ActiveScene = "";
            FrameCount = 0; TimeNow = UnscaledTime = SceneStartTime = 0; Time.timeScale = 1f; building = 0;
            Input.Reset();
            Random.InitState(Settings.Seed);
        }

        public static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }
        internal static void Register(GameObject g) { objects.Add(g); }
        /// <summary>A prefab asset: outside the scene, never awake; Instantiate makes a live copy.</summary>
        internal static void MakePrefab(GameObject g) { g.isPrefab = true; g.dontDestroy = true; objects.Remove(g); }

        public static string PathOf(GameObject g)
        {
            var names = new List<string>();
            for (var t = g.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }
        internal static Transform TransformOf(Object o)
        {
            if (o is GameObject g) return g.transform;
            if (o is Component c) return c.transform;
            return null;
        }
        internal static IEnumerable<GameObject> Descendants(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) yield break;
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var d in Descendants(c.gameObject, includeInactive)) yield return d;
        }

        // ---- scene building ----
        /// <summary>While building, Awake and OnEnable wait until the whole scene is filled in.</summary>
        public static void BeginBuild() { building++; }
        public static void EndBuild()
        {
            if (--building > 0) return;
            foreach (var b in behaviours.ToList()) if (b.gameObject.activeInHierarchy) Wake(b);
        }

        // ---- life cycle ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        public static MethodInfo FindMethod(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var ty = t; ty != null && m == null; ty = ty.BaseType)
                m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methods[key] = m;
            return m;
        }
        static void Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m != null) Invoke(b, m, null);
        }
        /// <summary>Calls a script method as the player does: an exception is logged and the frame goes on.</summary>
        public static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(b, args);
                // Any called method that returns an IEnumerator is run as a coroutine, Awake,
                // Update and Invoke targets included; Unity does this only for Start and some
                // messages, such as the collision ones.
                if (r is IEnumerator e) StartCoroutine(b, e);
                return r;
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); return null; }
        }
        internal static void LogException(Exception ex)
        {
            Emit(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
            Exceptions.Add(ex);
        }
        /// <summary>Exceptions the scripts threw (logged, as the player logs them); tests check it stays empty.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (building == 0 && b.gameObject.activeInHierarchy) Wake(b);
        }
        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (building > 0) return;
            foreach (var d in Descendants(g, true).ToList())
            {
                if (!d.activeSelf) continue;
                foreach (var b in d.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active) Wake(b);
                    else
                    {
                        coroutines.RemoveAll(co => co.owner == b);
                        if (b.enabled && b.awoken) Call(b, "OnDisable");
                    }
                }
            }
        }
        internal static void EnabledChanged(Behaviour c)
        {
            if (building > 0 || !(c is MonoBehaviour b) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else if (b.awoken) Call(b, "OnDisable");
        }

        /// <summary>Calls a message (OnMouseDown, OnTriggerEnter2D …) on every active component that has it.</summary>
        public static void Send(GameObject g, string name, object arg = null)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed) continue;
                var m = FindMethod(b.GetType(), name, 1) ?? FindMethod(b.GetType(), name, 0);
                if (m == null) continue;
                Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // ---- destroy and clone ----
        internal static void Destroy(Object o, float t)
        {
            if (ReferenceEquals(o, null)) return;
            pendingDestroy.Add(new KeyValuePair<float, Object>(TimeNow + t, o));
        }
        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.RemoveAll(co => co.owner == b);
                    if (active && b.enabled && b.awoken) Call(b, "OnDisable");
                    if (b.awoken) Call(b, "OnDestroy");
                }
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                objects.Remove(g);
                behaviours.RemoveAll(b => b.gameObject == g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    coroutines.RemoveAll(co => co.owner == b);
                    if (b.isActiveAndEnabled && b.awoken) Call(b, "OnDisable");
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject g) return CloneTree(g, parent);
            if (original is Component c) return CloneTree(c.gameObject, parent).components[c.gameObject.components.IndexOf(c)];
            // MemberwiseClone shares every reference field, lists included, with the original,
            // while Unity's copy is serialized, so the clone's lists are its own.
            if (original is ScriptableObject so) { var copy = (Object)so.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(so, null); copy.name = so.name + "(Clone)"; return copy; }
            return original;
        }
        static GameObject CloneTree(GameObject g, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var list = new List<Component>();
            BeginBuild();
            var root = CopyObject(g, parent, map, list);
            root.name = g.name + "(Clone)";
            foreach (var c in list) RemapFields(c, map);
            foreach (var c in list) if (c is MonoBehaviour b) behaviours.Add(b);
            building--;
            if (building == 0 && root.activeInHierarchy)
                foreach (var c in list) if (c is MonoBehaviour b && b.gameObject.activeInHierarchy) Wake(b);
            return root;
        }
        static GameObject CopyObject(GameObject g, Transform parent, Dictionary<Object, Object> map, List<Component> list)
        {
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            copy.activeSelfFlag = g.activeSelfFlag;
            copy.components.Clear();
            map[g] = copy;
            foreach (var c in g.components)
            {
                // MemberwiseClone copies private and unserialized fields as well; Unity's
                // Instantiate copies only serialized fields and leaves the rest at their initial
                // values.
                var cc = c.CloneRaw();
                cc.ResetOwner();
                cc.Attach(copy);
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                if (cc is Transform t) { t.parentT = null; t.children = new List<Transform>(); }
                map[c] = cc;
                list.Add(cc);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var child in g.transform.children) CopyObject(child.gameObject, copy.transform, map, list);
            return copy;
        }
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            if (c is Transform) return;
            for (var ty = c.GetType(); ty != null && ty != typeof(Component); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is UnityEngine.Events.UnityEventBase ev && v.GetType().Namespace == "UnityEngine.Events") f.SetValue(c, ev.Copy(map));
                    else if (v is List<EventSystems.EventTrigger.Entry> es)
                        f.SetValue(c, es.Select(e => new EventSystems.EventTrigger.Entry { eventID = e.eventID, callback = (EventSystems.EventTrigger.TriggerEvent)e.callback.Copy(map) }).ToList());
                    else if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is Array a && !(v is string))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var n)) na.SetValue(n, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && !(v is string))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                        f.SetValue(c, nl);
                    }
                }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (routine == null) { co.done = true; return co; }
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            try { co.Advance(); }
            catch (Exception ex) { co.done = true; LogException(ex); }
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null) { co.done = true; coroutines.Remove(co); } }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.Root == e).ToList()) StopCoroutine(owner, co);
        }
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.Root != null && c.Root.GetType().Name.Contains("<" + name + ">")).ToList()) StopCoroutine(owner, co);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(owner, co);
        }

        class Invocation { public MonoBehaviour owner; public string name; public float at, rate; }
        internal static void Invoke(MonoBehaviour b, string name, float t, float rate) { invokes.Add(new Invocation { owner = b, name = name, at = TimeNow + t, rate = rate }); }
        internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(i => i.owner == b && (name == null || i.name == name)); }

        static readonly List<KeyValuePair<Object, Func<bool>>> watches = new List<KeyValuePair<Object, Func<bool>>>();
        /// <summary>An engine-side check run each frame (a video reaching its end) until it returns true.</summary>
        internal static void Watch(Object owner, Func<bool> check) { watches.Add(new KeyValuePair<Object, Func<bool>>(owner, check)); }

        /// <summary>Work done outside the frame (a web request): the next frame waits for it, so runs repeat.</summary>
        internal static void Track(Task t) { lock (pendingTasks) pendingTasks.Add(t); }

        // ---- scenes ----
        internal static bool RequestScene(string name, Action done = null)
        {
            if (name == null || !HasScene(name)) return false;
            requestedScene = name; requestedSceneDone = done;
            return true;
        }
        /// <summary>Replaces the scene at once (the host's first load, and tests).</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.dontDestroy).ToList()) DestroyNow(g);
            ActiveScene = name;
            SceneStartTime = TimeNow;
            Emit("scene " + name);
            BeginBuild();
            try { BuildScene(name); } finally { EndBuild(); }
        }

        // ---- the frame ----
        public static void Step()
        {
            FrameCount++;
            TimeNow += FrameStep * Time.timeScale;
            UnscaledTime += FrameStep;
            Task[] tasks;
            lock (pendingTasks) { tasks = pendingTasks.ToArray(); pendingTasks.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, 30000);

            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.isActiveAndEnabled && b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame, before the physics step; in Unity it runs
            // zero or more times per frame, by its own fixed timestep.
            foreach (var b in behaviours.ToList()) if (Live(b)) Call(b, "FixedUpdate");
            Physics2D.Step();
            Pointer.Hover();
            foreach (var b in behaviours.ToList()) if (Live(b)) Call(b, "Update");
            foreach (var w in watches.ToList()) if (w.Key.destroyed || w.Value()) watches.Remove(w);
            foreach (var inv in invokes.Where(i => i.at <= TimeNow).ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                var m = FindMethod(inv.owner.GetType(), inv.name, 0);
                if (m != null) Invoke(inv.owner, m, null);
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.Ready()) Advance(co);
                if (co.done) coroutines.Remove(co);
            }
            foreach (var b in behaviours.ToList()) if (Live(b)) Call(b, "LateUpdate");
            foreach (var d in pendingDestroy.Where(p => p.Key <= TimeNow).ToList()) { pendingDestroy.Remove(d); DestroyNow(d.Value); }
            Input.EndFrame();
            if (requestedScene != null)
            {
                var s = requestedScene; var done = requestedSceneDone;
                requestedScene = null; requestedSceneDone = null;
                LoadScene(s);
                done?.Invoke();
            }
        }
        static bool Live(MonoBehaviour b) { return !b.destroyed && b.started && b.isActiveAndEnabled; }

        /// <summary>Runs frames for the given seconds of game time (unscaled), stopping early on quit.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }
        /// <summary>Runs frames until the condition holds or the seconds run out; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            int frames = Mathf.RoundToInt(seconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++) { if (condition()) return true; Step(); }
            return condition();
        }
    }
}

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck = () => true;
        public bool isDone { get { return doneCheck(); } }
        /// <summary>
        /// Progress only ever reads 0 or 1, unlike Unity, which reports values in between while
        /// loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;
        internal void Complete() { completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal bool done;
        object waiting;
        float waitStart;
        int waitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Root = routine; if (routine != null) stack.Push(routine); }

        internal bool Ready()
        {
            switch (waiting)
            {
                case WaitForSeconds w: return Time.time >= waitStart + w.seconds;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                // WaitForEndOfFrame, WaitForFixedUpdate and yield null all resume in the next
                // frame's coroutine pass, after Update; in Unity the first resumes at the end of
                // the same frame and the second after the next physics step.
                default: return StandIn.Runtime.FrameCount > waitFrame;
            }
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator e && !(cur is CustomYieldInstruction)) { stack.Push(e); continue; }
                if (cur is CustomYieldInstruction c && !c.keepWaiting) continue;
                if (cur is Coroutine co && co.done) continue;
                waiting = cur;
                waitStart = Time.time;
                waitFrame = StandIn.Runtime.FrameCount;
                return;
            }
            done = true;
        }
    }
}
