/*
 * Name-keyed registry of loaded AssetBundles held in one shared asset. AddBundle stores a bundle
 * under its name and creates the dictionary on first use. GetBundle looks a bundle up, returning
 * null with a logged message when nothing is stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/LoadedBundles")]
    public class LoadedBundles : ScriptableObject
    {
        private Dictionary<string, AssetBundle> m_bundles;

        private void OnEnable()
        {
        }

        private void InitializeBundlesDicctionary()
        {
            if (m_bundles == null)
            {
                m_bundles = new Dictionary<string, AssetBundle>();
                Debug.Log("Reiniciado LoadedBundles");
            }
        }

        public void AddBundle(string name, AssetBundle bundle)
        {
            InitializeBundlesDicctionary();

            // A duplicate name keeps the first bundle and only logs a warning.
            if (!m_bundles.ContainsKey(name))
            {
                m_bundles.Add(name, bundle);
            }
            else
                Debug.LogWarning("El bundle " + name +" ya estaba cargado en memoria");
        }

        public AssetBundle GetBundle(string name)
        {
            // GetBundle does not create the dictionary, so before any AddBundle call it logs an
            // error and returns null.
            if (m_bundles == null)
            {
                Debug.LogError("¡El diccionario de bundles actual no está inicializado!");
                return null;
            }

            if (m_bundles.ContainsKey(name))
            {
                return m_bundles[name];
            }
            else
                Debug.LogWarning("El bundle " + name + " no se encuentra cargado ahora mismo");
            return null;
        }

    }
}
