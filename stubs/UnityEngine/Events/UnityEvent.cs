// Stand-in for the Unity engine (not Unity's code): UnityEvent, a list of listeners that Invoke really calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> Listeners = new List<Delegate>();

        public void RemoveAllListeners() { Listeners.Clear(); }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which counts the listeners set up in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }

        protected void Call(params object[] args) { foreach (Delegate d in Listeners.ToArray()) d.DynamicInvoke(args); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void Invoke() { Call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }
}
