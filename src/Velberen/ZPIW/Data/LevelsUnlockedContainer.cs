/*
 * Tracks which levels are unlocked as an array of id and flag pairs. Lookups and unlocks scan the
 * array for the first entry with a matching id. Loading from a save replaces the whole array, and
 * PrepareForBuild and two inspector buttons reset the flags.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/LevelsUnlockedContainer", fileName = "LevelsUnlockContainer")]
    public class LevelsUnlockedContainer : ScriptableObject
    {
        #region Own classes
        [Serializable]
        public struct LevelUnlock
        {
            public int m_id;
            public bool m_unlocked;

            public LevelUnlock(LevelUnlock_ToSave jsonData)
            {
                m_id = jsonData.id;
                m_unlocked = jsonData.unLocked;
            }
        }
        #endregion

        [SerializeField] LevelUnlock[] m_levels;

        public LevelUnlock[] GetLevels()
        {
            return m_levels;
        }

        /// <summary>
        /// An id with no entry is ignored without any message; only the first matching entry is
        /// changed.
        /// </summary>
        public void TryUnlockLevel(int levelId)
        {
            for (int i = 0; i < m_levels.Length; i++)
            {
                if(m_levels[i].m_id == levelId)
                {
                    m_levels[i].m_unlocked = true;
                    return;
                }
            }
        }

        /// <summary>
        /// An unknown id logs a warning and reads as locked.
        /// </summary>
        public bool GetLevelUnlockState(int levelId)
        {
            for (int i = 0; i < m_levels.Length; i++)
            {
                if (m_levels[i].m_id == levelId)
                {
                    return m_levels[i].m_unlocked;
                }
            }

            Debug.LogWarning("No existe nivel con id " + levelId);
            return false;
        }

        public void SetJsonData(LevelsUnlockContatiner_ToSave jsonData)
        {
            // The array is replaced rather than merged, so levels that are in the asset but absent
            // from the save are dropped, and a save with an empty array leaves no levels at all.
            m_levels = new LevelUnlock[jsonData.m_levels.Length];

            for (int i = 0; i < jsonData.m_levels.Length; i++)
            {
                m_levels[i] = new LevelUnlock(jsonData.m_levels[i]);
            }
        }

        public void PrepareForBuild()
        {
            // Goes by array position, not by m_id: whichever level sits first stays unlocked.
            for (int i = 0; i < m_levels.Length; i++)
		    {
                //La tutorial viene siempre desbloqueada
                if (i == 0)	m_levels[i].m_unlocked = true;
                else m_levels[i].m_unlocked = false;
		    } 
        }

        /// <summary>
        /// Editor shortcuts, shown side by side in the inspector, that set every flag at once.
        /// </summary>
        [HorizontalGroup("Atajos", 0)]
        [Button("Unlock all", ButtonSizes.Small)]
        void SetAllUnlocked()
        {
            for (int i = 0; i < m_levels.Length; i++)
            {
                m_levels[i].m_unlocked = true;
            }
        }

        [HorizontalGroup("Atajos", 0)]
        [Button("Lock all", ButtonSizes.Small)]
        void SetAllLocked()
        {
            for (int i = 0; i < m_levels.Length; i++)
            {
                m_levels[i].m_unlocked = false;
            }
        }
    }
}
