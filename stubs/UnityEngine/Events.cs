// Stand-in for the Unity engine (UnityEngine.Events: UnityEvent, UnityAction): runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity events also call persistent listeners saved in the inspector; these events hold only
    /// listeners added at runtime.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<Delegate> calls;
        List<Delegate> Calls => calls ?? (calls = new List<Delegate>());
        protected void Add(Delegate d) => Calls.Add(d);
        protected void Remove(Delegate d) => Calls.RemoveAll(c => c.Equals(d));
        protected Delegate[] Snapshot() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
