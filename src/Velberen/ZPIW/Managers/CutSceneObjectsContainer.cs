/*
 * Indexes a list of cutscene objects by GameObject name in Awake and sets the sibling Canvas to
 * render for the main camera. GetObject returns the matching object, or null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
    public class CutSceneObjectsContainer : MonoBehaviour
    {
        public List<GameObject>                 m_cutSceneObjects;
        private Dictionary<string, GameObject>  m_objects;

        private void Awake()
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
            
            m_objects = new Dictionary<string, GameObject>();

            for (int i = 0; i < m_cutSceneObjects.Count; i++)
            {
                // Dictionary.Add throws if two objects share a name.
                m_objects.Add(m_cutSceneObjects[i].name, m_cutSceneObjects[i]);
            }
        }

        public GameObject GetObject(string objName)
        {
            GameObject obj;
            m_objects.TryGetValue(objName, out obj);
            return obj;
        }
    }
}
