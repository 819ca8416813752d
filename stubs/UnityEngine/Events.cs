// Stand-in for Unity: UnityEvent holds listeners added in code or wired by the scene table.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
        /// <summary>
        /// Copy carries over listeners added with AddListener, whereas in Unity a copied event
        /// keeps only the listeners wired in the Inspector, not those added in code.
        /// </summary>
        internal override UnityEventBase Copy() { UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType()); e.listeners.AddRange(listeners); return e; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
        internal override UnityEventBase Copy() { UnityEvent<T0> e = (UnityEvent<T0>)Activator.CreateInstance(GetType()); e.listeners.AddRange(listeners); return e; }
    }
}
