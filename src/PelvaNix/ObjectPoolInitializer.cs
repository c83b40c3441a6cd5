using System;
using UnityEngine;


namespace PelvaNix
{
    [RequireComponent(typeof(ObjectPoolingManager))]
    public class ObjectPoolInitializer : MonoBehaviour
    {
        public ObjectToPool[] m_objectsToPool;

        private ObjectPoolingManager m_objectPoolingManager;

        /// <summary>
        /// Runs in Start, after the manager's Awake has created its dictionary.
        /// </summary>
        private void Start()
        {
            m_objectPoolingManager = GetComponent<ObjectPoolingManager>();
            InitializeObjectPools();
        }

        // Con las posiciones vacías se inicializarán los ObjectPools necesarios.
        // Obviamente, no los creará si existen en el objetPoolingManager 
        private void InitializeObjectPools()
        {
            // Pools already created on request keep their original sizes. In that case only a
            // warning is logged.
            for (int i = 0; i < m_objectsToPool.Length; i++)
            {
                //Si devuelve true significa que ya estaba creado
                if (m_objectPoolingManager.CreatePool(m_objectsToPool[i].m_gameObject, m_objectsToPool[i].m_initialPoolSize, m_objectsToPool[i].m_maxPoolSize))
                {
                    Debug.LogWarning("ObjectPool del objeto '" + m_objectsToPool[i].ToString() + "' ya estaba creado anteriormente");
                }
            }
        }

        [Serializable]
        public struct ObjectToPool
        {
            public GameObject m_gameObject;
            public int m_initialPoolSize;
            public int m_maxPoolSize;
        }
    }
}
