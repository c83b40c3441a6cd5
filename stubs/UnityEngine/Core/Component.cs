// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine core): the messages
// (Awake, OnEnable, Start, OnDisable, OnDestroy), coroutines and Invoke on the simulated clock.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enabledState;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                base.name = value;
            }
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        internal virtual bool IsEnabledSelf
        {
            get { return true; }
        }

        internal virtual void StandInEnabled() { }
        internal virtual void StandInDisabled() { }
        internal virtual void StandInDestroyed() { }
        internal virtual void StandInCloned() { }

        internal void ResetCopyState()
        {
            m_awoken = false;
            m_enabledState = false;
        }

        internal void WakeIfNeeded()
        {
            if (m_awoken || m_destroyed)
            {
                return;
            }
            m_awoken = true;
            EngineLoop.Register(this);
            if (this is MonoBehaviour mb)
            {
                EngineLoop.CallMessage(mb, "Awake", null);
            }
        }

        /// <summary>Sends OnEnable or OnDisable when the alive-and-enabled state changes.</summary>
        internal void UpdateEnabledState()
        {
            bool now = !m_destroyed && m_gameObject != null && m_gameObject.m_activeInHierarchy && IsEnabledSelf && m_awoken;
            if (now == m_enabledState)
            {
                return;
            }
            m_enabledState = now;
            if (now)
            {
                StandInEnabled();
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.CallMessage(mb, "OnEnable", null);
                }
            }
            else
            {
                StandInDisabled();
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.CallMessage(mb, "OnDisable", null);
                }
            }
        }

        internal void DestroyComponent()
        {
            if (m_destroyed)
            {
                return;
            }
            EngineLoop.StopCoroutinesOf(this);
            if (m_enabledState)
            {
                m_enabledState = false;
                StandInDisabled();
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.CallMessage(mb, "OnDisable", null);
                }
            }
            if (m_awoken)
            {
                StandInDestroyed();
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.CallMessage(mb, "OnDestroy", null);
                }
            }
            m_destroyed = true;
            Object.StandInForget(this);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform here destroys its whole game object; Unity refuses to destroy
            // a Transform, logs an error and leaves the object in place.
            if (this is Transform)
            {
                m_gameObject.DestroyNow();
                return;
            }
            DestroyComponent();
            m_gameObject.m_components.Remove(this);
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                UpdateEnabledState();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed; }
        }

        internal override bool IsEnabledSelf
        {
            get { return m_enabled; }
        }
    }

    /// <summary>The base of the game's scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutinesOf(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
