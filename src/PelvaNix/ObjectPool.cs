/*
 * Keeps the copies of one prefab and hands out copies that are inactive, growing the pool up to a
 * cap. InitializeObjectPool must run before GetObject, because it creates the list and sets the
 * prefab and the cap. An object counts as free exactly while it is inactive, so callers give one
 * back by deactivating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace PelvaNix
{
    public class ObjectPool : MonoBehaviour
    {
        private List<GameObject> m_pooledObjects;
        private GameObject m_pooledObject;
        private int m_maxPoolSize;
        private readonly Vector3 defaultPosition = Vector3.zero;
        
        public void InitializeObjectPool(GameObject gameObject, int initialPoolSize, int maxPoolSize)
        {
            m_pooledObjects = new List<GameObject>();
            for (int i = 0; i < initialPoolSize; i++)
            {
                GameObject go = Instantiate(gameObject, Vector3.zero, Quaternion.identity);
                go.SetActive(false);
                m_pooledObjects.Add(go);
            }

            m_pooledObject = gameObject;
            m_maxPoolSize = maxPoolSize;
        }

        public GameObject GetObject(bool activeObject = true)
        {
            //Busca en la lista de objetos de esta pool un objeto que esté desactivado
            for (int i = 0; i < m_pooledObjects.Count; i++)
            {
                // Destroyed objects compare equal to null in Unity and are dropped; i is stepped
                // back so the element that shifts into slot i is not skipped.
                if (m_pooledObjects[i] == null)
                {
                    m_pooledObjects.Remove(m_pooledObjects[i]);
                    i--;
                }
                else if (!m_pooledObjects[i].activeSelf)
                {
                    // With activeObject false the copy stays inactive, so a later call can return
                    // the same copy unless the caller activates it.
                    if (activeObject)
                    {
                        m_pooledObjects[i].SetActive(true);
                    }
                    return m_pooledObjects[i];
                }
            }

            //No hay objetos desactivados, por lo que se crea un nuevo objeto deD ser el caso
            if (m_maxPoolSize > m_pooledObjects.Count)
            {
                // The pool grows only while its count is below the cap: with a cap of 500 and 500
                // copies, nothing is created. New copies are always returned active, whatever
                // activeObject says.
                GameObject go = Instantiate(m_pooledObject, Vector3.zero, Quaternion.identity);
                go.SetActive(true);
                m_pooledObjects.Add(go);
                return go;
            }

            //Se ha alcanzado el tamaño máximo
            Debug.LogWarning("El ObjectPool del objeto '" + m_pooledObject.name + "' ha llegado al limite de su tamanyo");
            // Callers get null once the pool is full and no copy is free.
            return null;
        }
    }
}
