// Stand-in for UnityEngine.Events (the Unity engine is not here): UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a clone starts without them (as in Unity).
        [NonSerialized] private List<Delegate> m_Calls;

        protected void AddCall(Delegate call) { (m_Calls ??= new List<Delegate>()).Add(call); }

        protected void RemoveCall(Delegate call) { m_Calls?.RemoveAll(c => c.Equals(call)); }

        public void RemoveAllListeners() { m_Calls?.Clear(); }

        // Listeners added or removed while invoking take effect from the next Invoke.
        protected Delegate[] Snapshot() { return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
