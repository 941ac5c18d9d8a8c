// Plain stand-in for part of the Unity engine: MonoBehaviour with coroutines, the yield instructions, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Host.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var it = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartRoutine(this, it, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in Host.routines) if (c.owner == this && c.method == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Host.routines) if (c.owner == this) c.done = true; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string method;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, this one does not implement IEnumerator and only
    /// exposes keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction { public abstract bool keepWaiting { get; } }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
        public float progress { get; internal set; }
        internal void Finish() { progress = 1; done = true; }
    }
}
