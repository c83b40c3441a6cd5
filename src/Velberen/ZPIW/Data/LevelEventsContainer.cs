/*
 * Holds a level's events as a ScriptableObject: SetData rebuilds m_eventDatas from parsed XML,
 * replacing any previous array, with one EventData per raw event in the same order and the action
 * path passed to each.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;


namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/LevelEventsContainer", fileName = "LevelEventsContainer")]
    public class LevelEventsContainer : ScriptableObject
    {

        [ListDrawerSettings(Expanded = true, NumberOfItemsPerPage = 6, ShowPaging = true)]
        public EventData[] m_eventDatas;

        public void SetData(LevelEventsRaw data, string m_actionsAssetsPath)
        {
            m_eventDatas = new EventData[data.m_events.Length];
            for (int i = 0; i < m_eventDatas.Length; i++)
            {
                m_eventDatas[i] = new EventData(data.m_events[i], m_actionsAssetsPath);
            }
        }
    }
}
