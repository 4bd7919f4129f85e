// Part of the engine stand-in (see README): the scene's objects, the script lifecycle and the frame loop
// (Start, FixedUpdate, physics, Update, coroutines, Invoke, LateUpdate, OnGUI, destruction, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class PlayerLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static int deferDepth;
        static readonly List<Component> deferred = new List<Component>();
        internal static int BuildingAssetDepth;
        internal static bool BuildingAsset { get { return BuildingAssetDepth > 0; } }
        internal static Action PendingLevelLoad;
        internal static bool InFrame;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeat;
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            deferDepth = 0;
            PendingLevelLoad = null;
        }

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
                if (t != null) return t;
            }
            return null;
        }

        sealed class Deferral : IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                var list = deferred.ToList();
                deferred.Clear();
                foreach (var c in list) if (!c.destroyed && c.gameObject.Live) Awaken(c);
            }
        }

        /// <summary>While building a scene or copying a prefab, scripts wake only once all of it is there.</summary>
        internal static IDisposable DeferAwake() { deferDepth++; return new Deferral(); }

        internal static void Awaken(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.awoken) return;
            if (deferDepth > 0) { if (!deferred.Contains(c)) deferred.Add(c); return; }
            b.awoken = true;
            if (b is MonoBehaviour) Call(b, "Awake");
            if (!b.destroyed && b.enabled && b.gameObject.Live) SetEnabled(b, true);
        }

        internal static void SetEnabled(Behaviour b, bool on)
        {
            if (on == b.enableSent) return;
            b.enableSent = on;
            if (b is MonoBehaviour) Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                var b = c as Behaviour;
                if (b == null) continue;
                if (!b.awoken) Awaken(b);
                else if (b.enabled) SetEnabled(b, true);
            }
            foreach (Transform child in go.transform.Children()) if (child.gameObject.Live) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.OfType<Behaviour>().ToList()) SetEnabled(c, false);
            coroutines.RemoveAll(r => r.owner.gameObject == go);
            foreach (Transform child in go.transform.Children()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Call(Component c, string method)
        {
            var r = Messages.Invoke(c, method, null, false) as IEnumerator;
            if (r != null) StartCoroutine((MonoBehaviour)c, r);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.destroyQueued) return;
            if (t <= 0) obj.destroyQueued = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(t, 0f)));
            if (!InFrame && t <= 0) FlushDestroyed();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.Live) Deactivate(go);
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c, false);
                if (go.transform.parent != null && !go.transform.parent.destroyed) go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { DestroyComponent(comp, true); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool alone)
        {
            if (c.destroyed) return;
            var b = c as Behaviour;
            if (b != null)
            {
                if (alone) SetEnabled(b, false);
                if (b.awoken && b is MonoBehaviour) Call(b, "OnDestroy");
            }
            coroutines.RemoveAll(r => r.owner == c);
            invocations.RemoveAll(i => i.target == c);
            c.destroyed = true;
            if (alone) c.gameObject.components.Remove(c);
        }

        internal static void FlushDestroyed()
        {
            var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-6f).ToList();
            foreach (var p in due) destroyQueue.Remove(p);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.Live) { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); c.done = true; return c; }
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(r => r.owner == owner && which(r)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (c.Ready(endOfFrame)) c.Step();
                if (c.done) coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invocations.Any(i => i.target == target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invocations.ToList())
            {
                if (i.target.destroyed) { invocations.Remove(i); continue; }
                if (i.time > Time.time + 1e-6f || !invocations.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invocations.Remove(i);
                if (i.target.gameObject.Live || i.repeat <= 0) Call(i.target, i.method);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.Where(g => g.Live).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => !b.destroyed && b.awoken && b.enabled).ToList();
        }

        static void Each(string method)
        {
            foreach (var b in Running())
                if (!b.destroyed && b.enabled && b.gameObject.Live && Messages.Has(b, method)) Call(b, method);
        }

        static void StartPending()
        {
            foreach (var b in Running())
                if (!b.started && !b.destroyed && b.enabled) { b.started = true; Call(b, "Start"); }
        }

        /// <summary>Sends a message to every live script that has the method (OnLevelWasLoaded, ...).</summary>
        internal static void Broadcast(string method, object arg)
        {
            foreach (var go in objects.Where(g => g.Live).ToList()) Messages.Send(go, method, arg);
        }

        internal static void Frame()
        {
            InFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                StartPending();
                // Unlike Unity, which runs FixedUpdate zero or more times per frame to keep a
                // fixed timestep, this stub runs FixedUpdate and one physics step exactly once per
                // frame.
                Each("FixedUpdate");
                Physics.Step();
                StartPending();
                Each("Update");
                RunInvokes();
                RunCoroutines(false);
                Each("LateUpdate");
                GUI.RunFrame(Running().Where(b => Messages.Has(b, "OnGUI")).ToList());
                RunCoroutines(true);
                FlushDestroyed();
                Input.EndFrame();
            }
            finally { InFrame = false; }
            if (PendingLevelLoad != null)
            {
                var load = PendingLevelLoad;
                PendingLevelLoad = null;
                load();
            }
        }

        /// <summary>Set while the player starts: its first scene gets no OnLevelWasLoaded, as in the engine.</summary>
        internal static bool StartingUp;

        /// <summary>Loads a level: destroys what is not kept, builds the scene, wakes it, sends OnLevelWasLoaded.</summary>
        internal static void LoadLevel(int index, string name, Action build)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.keepOnLoad).ToList()) DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Time.LevelLoaded();
            using (DeferAwake())
                if (build != null) build();
            if (StartingUp) StartingUp = false;
            else Broadcast("OnLevelWasLoaded", index);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators with what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string methodName;
        internal bool done;
        object waiting;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waiting is WaitForSeconds) return Time.time + 1e-6f >= resumeAt;
            var c = waiting as Coroutine;
            if (c != null) return c.done;
            var w = waiting as WWW;
            if (w != null) return w.isDone;
            var a = waiting as AsyncOperation;
            if (a != null) return a.isDone;
            return true;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                waiting = top.Current;
                var nested = waiting as IEnumerator;
                if (nested != null) { stack.Push(nested); continue; }
                var wait = waiting as WaitForSeconds;
                if (wait != null) resumeAt = Time.time + wait.seconds;
                return;
            }
            done = true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// A new AsyncOperation is already done here. Its progress is only ever 0 or 1, while
        /// Unity's moves through the values in between as the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
