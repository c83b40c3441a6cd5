// Stand-in for UnityEngine.JsonUtility (engine core), with the engine's rules: public and
// [SerializeField] fields of [Serializable] types, arrays and List<T>, nested classes, enums as
// numbers; no properties, dictionaries or null classes (a null class or list is written empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Converts objects to and from JSON.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object obj = New(type);
            // Malformed JSON surfaces here as the JsonException that System.Text.Json throws,
            // unlike Unity, which reports a parse error as an ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadInto(doc.RootElement, ref obj);
            }
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            // As in FromJson, a parse error throws JsonException here rather than the
            // ArgumentException Unity gives.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadInto(doc.RootElement, ref objectToOverwrite);
            }
        }

        /// <summary>Like the engine, makes a serialized object without a constructor when it has no parameterless one.</summary>
        private static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
            }
            // Fields that hold engine objects are rejected here, so they are left out when writing
            // and ignored when reading; Unity's JsonUtility instead writes such a reference as an
            // object holding its instance ID.
            if (typeof(Object).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface)
            {
                return false;
            }
            return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && t != typeof(decimal);
        }

        // ---- writing ----

        private static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, pretty, depth + 1);
                sb.Append('"').Append(f.Name).Append("\":");
                if (pretty)
                {
                    sb.Append(' ');
                }
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (!first)
            {
                NewLine(sb, pretty, depth);
            }
            sb.Append('}');
        }

        private static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty)
            {
                sb.Append('\n').Append(' ', depth * 4);
            }
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            if (type == typeof(string))
            {
                sb.Append(JsonSerializer.Serialize((string)value ?? ""));
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float))
            {
                sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(char))
            {
                sb.Append((int)(char)value);
            }
            else if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                int i = 0;
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    if (i++ > 0)
                    {
                        sb.Append(',');
                    }
                    NewLine(sb, pretty, depth + 1);
                    WriteValue(sb, item, element, pretty, depth + 1);
                }
                if (i > 0)
                {
                    NewLine(sb, pretty, depth);
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value ?? New(type), pretty, depth);
            }
        }

        // ---- reading ----

        private static void ReadInto(JsonElement element, ref object obj)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            Dictionary<string, FieldInfo> fields = SerializedFields(obj.GetType()).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.Last());
            foreach (JsonProperty p in element.EnumerateObject())
            {
                if (fields.TryGetValue(p.Name, out FieldInfo f))
                {
                    f.SetValue(obj, ReadValue(p.Value, f.FieldType, f.GetValue(obj)));
                }
            }
        }

        private static object ReadValue(JsonElement e, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            }
            if (type == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture) : existing;
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = e.EnumerateArray().Select(x => ReadValue(x, element, element.IsValueType ? Activator.CreateInstance(element) : null)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = existing ?? New(type);
            ReadInto(e, ref target);
            return target;
        }
    }
}
