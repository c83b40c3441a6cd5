// Stand-in for UnityEngine.GameObject (engine core): components, active state, tags and layers,
// Find/FindWithTag, messages, and the hierarchy copy that Instantiate makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>An object in a scene, holding components.</summary>
    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_activeInHierarchy;
        internal bool m_dontDestroy;
        internal int m_sceneHandle;
        private Transform m_transform;

        /// <summary>
        /// Any string is accepted as a tag here; in Unity, setting a tag that is not defined in the
        /// Tag Manager throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            AttachComponent(m_transform);
            EngineLoop.Adopt(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
            RefreshActive();
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            RefreshActive();
        }

        /// <summary>
        /// Works out the active state again for this object and its children, then sends the
        /// messages: as in the engine, the whole hierarchy has its new state before any component
        /// is woken or disabled.
        /// </summary>
        internal void RefreshActive()
        {
            List<GameObject> changed = new List<GameObject>();
            UpdateActiveInHierarchy(changed);
            foreach (GameObject go in changed)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (go.m_activeInHierarchy)
                    {
                        c.WakeIfNeeded();
                    }
                    else
                    {
                        EngineLoop.StopCoroutinesOf(c);
                    }
                    c.UpdateEnabledState();
                }
            }
        }

        private void UpdateActiveInHierarchy(List<GameObject> changed)
        {
            Transform parent = m_transform.parent;
            bool now = m_activeSelf && !m_destroyed && (parent == null || parent.gameObject.m_activeInHierarchy);
            if (now != m_activeInHierarchy)
            {
                m_activeInHierarchy = now;
                changed.Add(this);
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.UpdateActiveInHierarchy(changed);
            }
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            c.name = name;
            if (c is Transform t && m_transform != null && m_transform != t)
            {
                m_transform.MoveTo(t);
                m_components[m_components.IndexOf(m_transform)] = t;
                Object.StandInForget(m_transform);
                m_transform.m_destroyed = true;
                m_transform = t;
                return;
            }
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (m_activeInHierarchy)
            {
                c.WakeIfNeeded();
                c.UpdateEnabledState();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        /// <summary>The object itself is always searched, active or not; only inactive children are left out unless asked for.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponent(type) ?? SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (t.gameObject.m_activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !m_activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive))
                {
                    yield return g;
                }
            }
        }

        public bool CompareTag(string tag)
        {
            // A plain string comparison here; Unity logs an error when the tag is not defined.
            return this.tag == tag;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    received |= EngineLoop.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Roots())
                {
                    if (root.name == parts[0] && root.m_activeInHierarchy)
                    {
                        Transform found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                        if (found != null && found.gameObject.m_activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            return Roots().SelectMany(r => r.SelfAndDescendants(false)).FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag just finds nothing here; Unity throws for a tag not defined in the
            // Tag Manager.
            return Roots().SelectMany(r => r.SelfAndDescendants(false)).Where(g => g.tag == tag).ToArray();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return StandInAllLive().OfType<GameObject>().Where(g => g.transform.parent == null);
        }

        // ---- copy and destroy ----

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            GameObject copy = (GameObject)ShallowCopy();
            map[this] = copy;
            copy.ResetCopyState();
            Transform t = (Transform)m_transform.ShallowCopy();
            map[m_transform] = t;
            t.ResetCopyState();
            copy.m_transform = t;
            t.m_gameObject = copy;
            copy.m_components.Add(t);
            foreach (Component c in m_components)
            {
                if (c == m_transform || c.m_destroyed)
                {
                    continue;
                }
                Component cc = (Component)c.ShallowCopy();
                cc.ResetCopyState();
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in m_transform.m_children)
            {
                GameObject childCopy = child.gameObject.CloneHierarchy(map);
                childCopy.m_transform.m_parent = t;
                t.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        private void ResetCopyState()
        {
            // ShallowCopy shares the list; each copy needs its own.
            m_components = new List<Component>();
            m_activeInHierarchy = false;
            m_dontDestroy = false;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            bool wasActive = m_activeInHierarchy;
            m_activeInHierarchy = false;
            foreach (Component c in m_components.ToArray())
            {
                EngineLoop.StopCoroutinesOf(c);
                if (wasActive)
                {
                    c.UpdateEnabledState();
                }
            }
            foreach (Component c in m_components.ToArray())
            {
                c.DestroyComponent();
            }
            if (m_transform.parent != null)
            {
                m_transform.parent.m_children.Remove(m_transform);
            }
            base.DestroyNow();
        }
    }

    /// <summary>Whether a SendMessage must find a receiver.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
