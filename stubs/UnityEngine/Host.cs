// Plain stand-in for part of the Unity engine: the host's entry (one frame at a time), the object registry and the MonoBehaviour life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Func<string, GameObject> PrefabProvider;
        public static readonly List<string> PrefabPaths = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action<float> OnFrame;
        public static event Action OnReset;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        internal static int assetMode, defer;
        internal static bool inStep;
        internal static Action endOfFrame;

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);
        public static void Touch(Vector2 pos, TouchPhase phase) => Input.AddTouch(pos, phase);
        public static void MouseButton(int b, bool down) => Input.SetMouse(b, down);
        public static void AnyKeyDown() => Input.next.anyDown = true;
        public static void Key(KeyCode k) => Input.PressKey(k);

        // Builds a prefab: objects made inside are assets (no life cycle, not found in the scene).
        public static GameObject Prefab(Func<GameObject> build)
        {
            assetMode++;
            try { var go = build(); if (go != null) MakeAsset(go); return go; } finally { assetMode--; }
        }
        internal static void MakeAsset(GameObject go) => SetAsset(go, true);
        internal static void SetAsset(GameObject go, bool asset)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                if (t.go.asset == asset) continue;
                t.go.asset = asset;
                if (asset) objects.Remove(t.go); else objects.Add(t.go);
                foreach (var mb in t.go.comps.OfType<MonoBehaviour>()) if (asset) { behaviours.Remove(mb); startQueue.Remove(mb); } else behaviours.Add(mb);
            }
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); Broadcast("OnApplicationFocus", !paused); }
        public static void Quit() { Broadcast("OnApplicationQuit", null); PlayerPrefs.Save(); }
        static void Broadcast(string msg, object arg) { foreach (var mb in behaviours.ToList()) if (!mb.destroyed && mb.go.activeInHierarchy) CallMessage(mb, msg, arg); }

        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); routines.Clear(); destroyQueue.Clear(); deferred.Clear();
            assetMode = defer = 0; inStep = false; endOfFrame = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); SceneManager.Reset(); Resources.Reset(); Physics2D.Reset(); Application.Reset(); AudioListener.pause = false;
            OnReset?.Invoke();
            Exceptions.Clear();
        }

        public static void Step(float dt)
        {
            inStep = true;
            try
            {
                Input.BeginFrame();
                Time.Advance(dt);
                foreach (var mb in startQueue.ToList())
                {
                    startQueue.Remove(mb);
                    if (mb.destroyed || !mb.isOn || mb.started) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
                // FixedUpdate and the 2D physics step run exactly once per Step, using the frame's
                // deltaTime; Unity runs them zero or more times per frame at a fixed timestep.
                Each("FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Simulate(Time.deltaTime);
                Each("Update");
                RunRoutines(false);
                Each("LateUpdate");
                SceneManager.Tick();
                if (OnFrame != null) foreach (Action<float> h in OnFrame.GetInvocationList()) try { h(dt); } catch (Exception e) { Report(e); }
                RunRoutines(true);
                // Due destroys run after the end-of-frame coroutines here; in Unity, objects
                // destroyed during a frame are gone before rendering, so before WaitForEndOfFrame
                // resumes.
                foreach (var d in destroyQueue.ToList()) if (Time.timeD + 1e-6 >= d.due) { destroyQueue.Remove(d); DestroyNow(d.obj); }
                var eof = endOfFrame; endOfFrame = null; eof?.Invoke();
                routines.RemoveAll(c => c.done);
            }
            finally { inStep = false; Input.EndFrame(); }
        }

        static void Each(string msg)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.isOn && mb.started && !mb.destroyed) Call(mb, msg);
        }
        // Registry and life cycle.
        internal static IEnumerable<GameObject> Scene() => objects.Where(g => !g.destroyed).ToList();
        internal static void Register(GameObject go) { if (!go.asset) objects.Add(go); }
        internal static void Track(Component c) { if (c is MonoBehaviour mb && !c.go.asset) behaviours.Add(mb); }
        internal static void BeginDefer() => defer++;
        internal static void EndDefer()
        {
            if (--defer > 0) return;
            while (deferred.Count > 0) { var go = deferred[0]; deferred.RemoveAt(0); Refresh(go); }
        }
        internal static void Refresh(GameObject root)
        {
            if (root == null || root.asset) return;
            if (defer > 0) { if (!deferred.Contains(root)) deferred.Add(root); return; }
            foreach (var t in root.transform.SelfAndDescendants().ToList())
                foreach (var c in t.go.comps.ToArray())
                    if (c is MonoBehaviour mb) Sync(mb);
        }
        internal static void Sync(MonoBehaviour mb)
        {
            if (defer > 0) { if (mb.go != null && !deferred.Contains(mb.go)) deferred.Add(mb.go); return; }
            if (mb.destroyed || mb.go == null || mb.go.asset) return;
            if (!mb.awoken && mb.go.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = mb.awoken && !mb.destroyed && mb.enabledField && mb.go.activeInHierarchy;
            if (on && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable"); if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb); }
            else if (!on && mb.isOn)
            {
                mb.isOn = false;
                if (!mb.go.activeInHierarchy) foreach (var c in routines) if (c.owner == mb) c.done = true;
                Call(mb, "OnDisable");
            }
        }
        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.timeD + t));
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.go).ToList();
                foreach (var g in all) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) EndBehaviour(mb);
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; objects.Remove(g); }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses to
                // destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.destroyed = true; c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
            if (mb.awoken) Call(mb, "OnDestroy");
            mb.destroyed = true;
            behaviours.Remove(mb); startQueue.Remove(mb);
            foreach (var c in routines) if (c.owner == mb) c.done = true;
        }
        // Reflection calls of the game's messages.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[(t, name, args)] = m;
        }
        internal static void Call(MonoBehaviour mb, string name) => CallMessage(mb, name, null, false);
        internal static void CallMessage(object target, string name, object arg = null, bool allowArg = true)
        {
            var m = (allowArg ? FindMethod(target.GetType(), name, 1) : null) ?? FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
            try
            {
                var r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator it && target is MonoBehaviour mb) StartRoutine(mb, it, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }
        internal static void Report(Exception e) { Exceptions.Add(e); Debug.LogException(e); }
        // Coroutines.
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator it, string method)
        {
            if (it == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, method = method };
            c.stack.Push(it);
            routines.Add(c);
            Advance(c);
            return c;
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.timeD + 1e-6 >= c.until;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) { c.done = true; return; } continue; }
                var cur = top.Current;
                if (cur is IEnumerator ie) { c.stack.Push(ie); continue; }
                c.wait = cur; c.frame = Time.frameCount;
                if (cur is WaitForSeconds ws) c.until = Time.timeD + ws.seconds;
                return;
            }
        }
    }
}
