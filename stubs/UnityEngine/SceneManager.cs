// Plain stand-in for part of the Unity engine: UnityEngine.SceneManagement (scenes built by the host's registered builders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;
        public string name => index >= 0 && index < SceneManager.names.Count ? SceneManager.names[index] : null;
        public override bool Equals(object o) => o is Scene s && s.index == index;
        public override int GetHashCode() => index;
    }

    public static class SceneManager
    {
        internal static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        internal static int active = -1;
        internal static void Register(string name, Action build)
        {
            int i = names.IndexOf(name);
            if (i >= 0) builders[i] = build; else { names.Add(name); builders.Add(build); }
        }
        internal static void Reset() { names.Clear(); builders.Clear(); loads.Clear(); active = -1; }
        public static Scene GetActiveScene() => new Scene { index = active };
        static int Index(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) i = names.FindIndex(n => n.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }
        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));
        public static void LoadScene(int sceneBuildIndex)
        {
            // An index out of range is ignored silently here; Unity logs an error for it.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count) return;
            // Outside a frame step the scene loads at once here; Unity's LoadScene always finishes
            // in the next frame.
            if (Host.inStep) Host.endOfFrame += () => Load(sceneBuildIndex); else Load(sceneBuildIndex);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Index(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count) return null;
            var op = new AsyncOperation();
            loads.Add((op, sceneBuildIndex));
            return op;
        }
        static readonly List<(AsyncOperation op, int index)> loads = new List<(AsyncOperation, int)>();
        // The progress of async loads rises each frame; at 0.9 the scene loads at the frame's end.
        internal static void Tick()
        {
            foreach (var l in loads.ToList())
            {
                if (l.op.progress < 0.9f) { l.op.progress = Math.Min(0.9f, l.op.progress + 0.1f); continue; }
                loads.Remove(l);
                Host.endOfFrame += () => { Load(l.index); l.op.Finish(); };
            }
        }
        static void Load(int index)
        {
            foreach (var go in Host.Scene().Where(g => g.transform.parent == null && !g.keep).ToList()) Host.DestroyNow(go);
            active = index;
            Host.BeginDefer();
            try { builders[index]?.Invoke(); }
            catch (Exception e) { Host.Report(e); }
            finally { Host.EndDefer(); }
        }
    }
}
