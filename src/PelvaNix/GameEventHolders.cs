/*
 * Builds live listeners from a serialized list of event/response pairs: each enable creates a
 * child object holding one GameEventListener per entry, and each disable destroys that child and
 * every listener on it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelvaNix
{
    public class GameEventHolders : MonoBehaviour
    {
        public List<GameEventStruct> m_gameEventStructList = new List<GameEventStruct>(0);

        private GameObject m_gameObject;
        
        private void OnEnable()
        {
            m_gameObject = new GameObject("EventListener");
            m_gameObject.transform.parent = transform;

            for (int i = 0; i < m_gameEventStructList.Count; i++)
            {
                // An entry added to the list after OnEnable gets no listener until this component
                // is disabled and enabled again.
                var eventListener = m_gameObject.AddComponent<GameEventListener>();
                eventListener.InitializeListener( m_gameEventStructList[i].m_gameEvent, m_gameEventStructList[i].m_unityEvent);
            }
        }

        private void OnDisable()
        {
            Destroy(m_gameObject);
        }


        public void AddNew()
        {
            m_gameEventStructList.Add(new GameEventStruct());
        }

        public void Remove(int index)
        {
            m_gameEventStructList.RemoveAt(index);
        }
        
    }

}
