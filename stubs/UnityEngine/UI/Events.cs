// Stand-in for UnityEngine.Events (engine, UI): UnityEvent and UnityAction; listeners added at run
// time are called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A listener with no arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A listener with four arguments.</summary>
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>The listener list shared by the event kinds.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> m_calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            m_calls.Add(call);
        }

        /// <summary>A copy, so listeners may add or remove listeners while being called.</summary>
        protected Delegate[] Calls()
        {
            return m_calls.ToArray();
        }

    }

    /// <summary>An event with no arguments.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    /// <summary>An event with four arguments.</summary>
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (UnityAction<T0, T1, T2, T3> call in Calls())
            {
                call(arg0, arg1, arg2, arg3);
            }
        }
    }
}
