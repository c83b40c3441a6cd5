/*
 * Global registry that maps each prefab reference to its ObjectPool. Each pool is an extra
 * component added to this manager's own GameObject. Awake must run before any pool is requested,
 * since it sets Instance and creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;


namespace PelvaNix
{
    public class ObjectPoolingManager : MonoBehaviour
    {
        [HideInInspector]
        public static ObjectPoolingManager Instance;
        private const int Initial = 5;
        private const int Max = 500;
        private Dictionary<GameObject, ObjectPool> m_objectPools;

        public void Awake()
        {
            Instance = this;
            m_objectPools = new Dictionary<GameObject, ObjectPool>();
        }

        /// <summary>
        /// The return value reports whether a pool already existed: true means nothing was created.
        /// </summary>
        public bool CreatePool(GameObject objectToPool, int initialPoolSize, int maxPoolSize)
        {
            if (m_objectPools.ContainsKey(objectToPool))
            {
                return true;
            }

            ObjectPool op = gameObject.AddComponent<ObjectPool>();
            op.InitializeObjectPool(objectToPool, initialPoolSize, maxPoolSize);
            m_objectPools.Add(objectToPool, op);

            return false;
        }

        /// <summary>
        /// A prefab with no pool gets one created on demand, starting with 5 copies and capped at
        /// 500.
        /// </summary>
        public GameObject GetObject(GameObject objectToPool, bool activeObject = true)
        {
            if (!m_objectPools.ContainsKey(objectToPool))
            {
                CreatePool(objectToPool, Initial, Max);
            }
            return m_objectPools[objectToPool].GetObject(activeObject);
        }
    }
}
