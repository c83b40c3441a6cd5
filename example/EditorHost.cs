// The start of the editor tools: does the editor's part for the game's inspector tools. In order:
//   --in-scene NAME      opens that scene (builds it and runs its first frame)
//   --editor TYPE        selects the component of that type in the scene, or adds it to a new object
//   --set FIELD=VALUE    sets an inspector field of the selected component ("a.b" for a field of a
//                        field); an asset field takes an .asset path, a TextAsset a file, a scene
//                        object or component field an object's name, an array comma-separated values
//   --press METHOD       presses the [Button] of that method ("field.Method" for a held tool)
//   --play               runs one frame, as entering play mode runs Start
// After each press or frame the project's assets are saved and every file written is printed, an
// asset with its fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>Plays the editor for the inspector tools: picks a component, fills its fields, presses its buttons.</summary>
    public static class EditorHost
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static int Run(string[] args)
        {
            object selected = null;
            List<string> folders = new List<string> { Directory.GetCurrentDirectory() };
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--in-scene":
                        Program.Start(value);
                        i++;
                        EngineLoop.Frame();
                        break;
                    case "--editor":
                        selected = Select(value);
                        i++;
                        if (selected == null)
                        {
                            Console.Error.WriteLine("no component type " + value);
                            return 2;
                        }
                        break;
                    case "--set":
                        string[] pair = value.Split('=', 2);
                        i++;
                        Set(selected, pair[0], pair[1]);
                        if (pair[1].Contains('/'))
                        {
                            // A path names a folder or a file in one.
                            string full = Path.GetFullPath(pair[1].Split(',')[0]);
                            folders.Add(full);
                            folders.Add(Path.GetDirectoryName(full));
                        }
                        break;
                    case "--press":
                        i++;
                        try
                        {
                            Saved(folders, () => Press(selected, value));
                        }
                        catch (TargetInvocationException e)
                        {
                            // The editor's console shows what the tool threw.
                            Console.Error.WriteLine(e.InnerException);
                            return 1;
                        }
                        break;
                    case "--play":
                        Saved(folders, EngineLoop.Frame);
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            return 0;
        }

        /// <summary>The scene's component of the type, else one added to a new object named after it.</summary>
        private static Component Select(string typeName)
        {
            Type type = typeof(PelvaNix.ScriptableObjectUtility).Assembly.GetTypes()
                .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
            if (type == null)
            {
                return null;
            }
            Object found = Object.FindObjectOfType(type);
            return found != null ? (Component)found : new GameObject(type.Name).AddComponent(type);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Members);
                if (field != null)
                {
                    return field;
                }
            }
            throw new ArgumentException("no field " + name + " on " + type.Name);
        }

        /// <summary>The object that holds the last part of a dotted path.</summary>
        private static object Owner(object target, string[] parts)
        {
            for (int i = 0; i < parts.Length - 1; i++)
            {
                target = Field(target.GetType(), parts[i]).GetValue(target);
            }
            return target;
        }

        private static void Set(object target, string path, string value)
        {
            string[] parts = path.Split('.');
            object owner = Owner(target, parts);
            FieldInfo field = Field(owner.GetType(), parts[parts.Length - 1]);
            field.SetValue(owner, Convert(field.FieldType, value));
        }

        private static object Convert(Type type, string value)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] items = value.Length == 0 ? new string[0] : value.Split(',');
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(element, items[i]), i);
                }
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (type == typeof(string))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllText(value)) { name = Path.GetFileNameWithoutExtension(value) };
            }
            if (type == typeof(GameObject))
            {
                return GameObject.Find(value);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = GameObject.Find(value);
                return go != null ? go.GetComponent(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return AssetDatabase.LoadAssetAtPath(value, type);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static void Press(object target, string path)
        {
            string[] parts = path.Split('.');
            object owner = Owner(target, parts);
            MethodInfo method = null;
            for (Type t = owner.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(parts[parts.Length - 1], Members, null, Type.EmptyTypes, null);
            }
            if (method == null || !method.IsDefined(typeof(ButtonAttribute), false))
            {
                throw new ArgumentException("no button " + path + " on " + owner.GetType().Name);
            }
            Console.WriteLine("[press] " + owner.GetType().Name + "." + method.Name);
            method.Invoke(owner, null);
        }

        /// <summary>Runs the action, saves the assets as the editor does, and prints the files it wrote.</summary>
        private static void Saved(List<string> folders, Action action)
        {
            Dictionary<string, DateTime> before = Files(folders);
            action();
            AssetDatabase.SaveAssets();
            foreach (KeyValuePair<string, DateTime> file in Files(folders))
            {
                if (!before.TryGetValue(file.Key, out DateTime time) || time != file.Value)
                {
                    string shown = Path.GetRelativePath(Directory.GetCurrentDirectory(), file.Key);
                    Console.WriteLine("[written] " + (shown.StartsWith("..", StringComparison.Ordinal) ? file.Key : shown));
                    if (file.Key.EndsWith(".asset", StringComparison.Ordinal))
                    {
                        Console.WriteLine(File.ReadAllText(file.Key));
                    }
                }
            }
        }

        /// <summary>The files under the working folder and in the folders the fields name, with their write times.</summary>
        private static Dictionary<string, DateTime> Files(List<string> folders)
        {
            Dictionary<string, DateTime> files = new Dictionary<string, DateTime>();
            for (int i = 0; i < folders.Count; i++)
            {
                if (!Directory.Exists(folders[i]))
                {
                    continue;
                }
                EnumerationOptions options = new EnumerationOptions { RecurseSubdirectories = i == 0, IgnoreInaccessible = true };
                foreach (string file in Directory.EnumerateFiles(folders[i], "*", options))
                {
                    files[file] = File.GetLastWriteTimeUtc(file);
                }
            }
            return files;
        }
    }
}
