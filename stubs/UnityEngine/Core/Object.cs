// Stand-in for UnityEngine.Object (engine core): names, the engine's null rule (a destroyed object
// equals null), Instantiate with references inside the copy remapped, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object.</summary>
    public class Object
    {
        private static readonly List<Object> s_live = new List<Object>();
        private static int s_nextId = 1;
        private int m_id;
        internal bool m_destroyed;

        public virtual string name { get; set; }

        public Object()
        {
            m_id = s_nextId++;
            s_live.Add(this);
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        internal static IEnumerable<Object> StandInAllLive()
        {
            return s_live.Where(o => !o.m_destroyed).ToArray();
        }

        internal static void StandInForget(Object obj)
        {
            s_live.Remove(obj);
        }

        internal static void StandInClearAll()
        {
            foreach (Object o in s_live.ToArray())
            {
                o.m_destroyed = true;
            }
            s_live.Clear();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            // As the engine: equal to the same object, destroyed or not, and to null once destroyed.
            Object o = other as Object;
            if (ReferenceEquals(o, null))
            {
                return other == null && m_destroyed;
            }
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
            s_live.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Object o in StandInAllLive())
            {
                if (!type.IsInstanceOfType(o))
                {
                    continue;
                }
                if (o is GameObject go)
                {
                    if (go.activeInHierarchy)
                    {
                        found.Add(o);
                    }
                }
                else if (o is Component c)
                {
                    if (c.gameObject.activeInHierarchy)
                    {
                        found.Add(o);
                    }
                }
                else if (o is ScriptableObject)
                {
                    found.Add(o);
                }
            }
            return found.ToArray();
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = (T)CloneObject(original, parent, worldPositionStays, null, null);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return CloneObject(original, null, false, null, null);
        }

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject || !(original is GameObject || original is Component))
            {
                // MemberwiseClone makes the copy share every array, list and nested class with the
                // original; Unity copies a ScriptableObject or other asset through its serializer,
                // so the clone gets its own serialized data.
                Object plain = (Object)original.MemberwiseClone();
                plain.RegisterCopy(original.name + "(Clone)");
                return plain;
            }
            GameObject sourceGo = original is Component comp ? comp.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copyGo = sourceGo.CloneHierarchy(map);
            copyGo.name = sourceGo.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                RemapFields(copy, map);
            }
            foreach (Object copy in map.Values)
            {
                if (copy is Component c)
                {
                    c.StandInCloned();
                }
            }
            Transform t = copyGo.transform;
            if (parent != null)
            {
                t.SetParent(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
            }
            if (rotation.HasValue)
            {
                t.rotation = rotation.Value;
            }
            EngineLoop.Adopt(copyGo);
            copyGo.RefreshActive();
            return original is Component ? map[original] : copyGo;
        }

        internal void RegisterCopy(string newName)
        {
            m_id = s_nextId++;
            m_destroyed = false;
            name = newName;
            s_live.Add(this);
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] AllFields(Type type)
        {
            if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
                fields = list.ToArray();
                s_fields[type] = fields;
            }
            return fields;
        }

        private static void RemapFields(Object copy, Dictionary<Object, Object> map)
        {
            if (copy is Transform || copy is GameObject)
            {
                return;
            }
            // Every instance field is remapped here, including private fields without
            // SerializeField; in Unity, a cloned component takes only its serialized fields from
            // the original, so references held in other fields are neither copied nor remapped.
            foreach (FieldInfo f in AllFields(copy.GetType()))
            {
                object value = f.GetValue(copy);
                object remapped = RemapValue(value, map, 0);
                if (!ReferenceEquals(value, remapped))
                {
                    f.SetValue(copy, remapped);
                }
            }
        }

        private static object RemapValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 4)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || value is string || type.IsEnum || value is Delegate)
            {
                return value;
            }
            if (value is Array array)
            {
                Type et = type.GetElementType();
                if (et.IsPrimitive || et == typeof(string) || et.IsEnum)
                {
                    return value;
                }
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(RemapValue(copy.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(RemapValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsSerializable && (type.Namespace == null || !type.Namespace.StartsWith("System")) && !(value is IEnumerable))
            {
                object copy = type.IsValueType ? value : CloneSerializable(value);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object inner = f.GetValue(copy);
                    object remapped = RemapValue(inner, map, depth + 1);
                    if (!ReferenceEquals(inner, remapped))
                    {
                        f.SetValue(copy, remapped);
                    }
                }
                return copy;
            }
            return value;
        }

        private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CloneSerializable(object value)
        {
            return s_memberwiseClone.Invoke(value, null);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.RegisterCopy(name);
            return copy;
        }
    }
}
