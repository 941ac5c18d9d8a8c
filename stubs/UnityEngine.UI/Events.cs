// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): events that call their listeners in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : System.Delegate
    {
        protected readonly List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) { if (call != null) listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // A snapshot, so listeners may add or remove listeners while being called.
        protected TAction[] Snapshot() { return listeners.ToArray(); }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var l in Snapshot()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var l in Snapshot()) l(arg0); }
    }
}
