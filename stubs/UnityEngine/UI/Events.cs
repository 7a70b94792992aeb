// Stand-in for UnityEngine.Events: delegates and events with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() => Clear();
        protected abstract void Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        protected override void Clear() => listeners.Clear();

        /// <summary>Each listener runs; an exception is logged and the others still run, as Unity does.</summary>
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Runtime.LogException(e);
                }
            }
        }

        public int listenerCount => listeners.Count;
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        protected override void Clear() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                try
                {
                    a(arg0);
                }
                catch (Exception e)
                {
                    Runtime.LogException(e);
                }
            }
        }
    }
}
