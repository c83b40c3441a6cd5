// Stand-in for UnityEngine.AssetBundle and AssetBundleCreateRequest (engine, plain): a bundle holds the
// assets the host registered under its name. The bundle's name is the text of what LoadFromMemory reads
// (the game reads the file's bytes first), so a placeholder bundle file the host ships holds the
// bundle's name as its text; an unknown name gives an empty bundle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>A named set of assets, from the host's registrations.</summary>
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, Object[]> s_registered = new Dictionary<string, Object[]>();
        private static readonly List<AssetBundleCreateRequest> s_pending = new List<AssetBundleCreateRequest>();
        private static bool s_hooked;

        private Object[] m_assets;

        private AssetBundle(string bundleName)
        {
            name = bundleName;
            m_assets = s_registered.TryGetValue(bundleName, out Object[] assets) ? assets : new Object[0];
        }

        /// <summary>Stand-in only: the host names the assets a bundle of this name holds.</summary>
        public static void Register(string bundleName, params Object[] assets)
        {
            s_registered[bundleName] = assets;
            Hook();
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null)
            {
                throw new ArgumentNullException(nameof(binary));
            }
            return new AssetBundle(Encoding.UTF8.GetString(binary).Trim());
        }

        /// <summary>Finishes at the start of the next frame.</summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { m_bundle = LoadFromMemory(binary) };
            s_pending.Add(request);
            Hook();
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>The first asset of the type whose name matches, ignoring case.</summary>
        public Object LoadAsset(string name, Type type)
        {
            return m_assets.FirstOrDefault(a => a != null && type.IsInstanceOfType(a) && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static void Hook()
        {
            if (!s_hooked)
            {
                s_hooked = true;
                EngineLoop.BeforeUpdate += FinishPending;
                EngineLoop.Resetting += Clear;
            }
        }

        private static void FinishPending()
        {
            AssetBundleCreateRequest[] due = s_pending.ToArray();
            s_pending.Clear();
            foreach (AssetBundleCreateRequest request in due)
            {
                request.StandInFinish();
            }
        }

        private static void Clear()
        {
            s_registered.Clear();
            s_pending.Clear();
            EngineLoop.BeforeUpdate -= FinishPending;
            EngineLoop.Resetting -= Clear;
            s_hooked = false;
        }
    }

    /// <summary>The loading of a bundle; done on the next frame.</summary>
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;

        /// <summary>The bundle, once done.</summary>
        public AssetBundle assetBundle
        {
            get { return isDone ? m_bundle : null; }
        }
    }
}
