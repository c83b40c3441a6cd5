// Stand-in for UnityEditor.AssetDatabase (editor host, plain): an asset file holds the asset's
// serialized fields as JSON (the JsonUtility stand-in's rules; references to other objects are not
// written). The project's folders are made as needed. A created or loaded asset stays in memory,
// and SaveAssets writes those whose fields changed, as saving the project does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    /// <summary>The project's asset files.</summary>
    public static class AssetDatabase
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        static AssetDatabase()
        {
            EngineLoop.Resetting += s_assets.Clear;
        }

        /// <summary>Writes the asset at the path (a file name ending ".asset") and keeps it loaded.</summary>
        public static void CreateAsset(Object asset, string path)
        {
            s_assets[Path.GetFullPath(path)] = asset;
            Write(Path.GetFullPath(path), asset);
        }

        /// <summary>Writes the loaded assets whose fields differ from their files.</summary>
        public static void SaveAssets()
        {
            foreach (KeyValuePair<string, Object> entry in s_assets)
            {
                Write(entry.Key, entry.Value);
            }
        }

        /// <summary>The asset at the path: the loaded one, else one of the type read from its file; null if there is none.</summary>
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string key = Path.GetFullPath(assetPath);
            if (!s_assets.TryGetValue(key, out Object asset) && File.Exists(key))
            {
                asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileNameWithoutExtension(key);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(key), asset);
                s_assets[key] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static void Write(string path, Object asset)
        {
            string json = JsonUtility.ToJson(asset, true);
            if (File.Exists(path) && File.ReadAllText(path) == json)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }
    }
}
