// Stand-in for UnityEditor.AssetImporter, ModelImporter and ModelImporterClipAnimation (editor host,
// plain): each existing file has one importer, a model file (.fbx) a ModelImporter that keeps the
// clips set on it; it reads no model, so its default clip is one clip named after the file, at
// frames 0 to 0.
using System.Collections.Generic;
using System.IO;

namespace UnityEditor
{
    /// <summary>The import settings of one asset file.</summary>
    public class AssetImporter
    {
        private static readonly Dictionary<string, AssetImporter> s_importers = new Dictionary<string, AssetImporter>();

        static AssetImporter()
        {
            UnityEngine.EngineLoop.Resetting += s_importers.Clear;
        }

        internal string m_assetPath;

        /// <summary>The importer of the file at the path; null when no such file exists.</summary>
        public static AssetImporter GetAtPath(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            string key = Path.GetFullPath(path);
            if (!s_importers.TryGetValue(key, out AssetImporter importer))
            {
                importer = Path.GetExtension(path).ToLowerInvariant() == ".fbx" ? new ModelImporter() : new AssetImporter();
                importer.m_assetPath = path;
                s_importers[key] = importer;
            }
            return importer;
        }

        /// <summary>Nothing is imported here; the settings stay as set.</summary>
        public void SaveAndReimport()
        {
        }
    }

    /// <summary>The import settings of a model file.</summary>
    public class ModelImporter : AssetImporter
    {
        public ModelImporterClipAnimation[] clipAnimations { get; set; } = new ModelImporterClipAnimation[0];

        public ModelImporterClipAnimation[] defaultClipAnimations
        {
            get { return new[] { new ModelImporterClipAnimation { name = Path.GetFileNameWithoutExtension(m_assetPath) } }; }
        }
    }

    /// <summary>One clip cut from a model's animation.</summary>
    public class ModelImporterClipAnimation
    {
        public string name { get; set; }
        public float firstFrame { get; set; }
        public float lastFrame { get; set; }
    }
}
