/*
 * Asset describing the ordered list of levels and a cursor into it. GetNextLevelToLoad reads the
 * entry at the cursor and advances it with wrap-around. PrepareLevelForReloading steps the cursor
 * back so the same entry comes out again. PrepareForReturnToMainMenu points it at the entry named
 * MainMenu. GetFirstWorldLevel maps a level number to the first level of its group of three.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/LevelsOrderLine")]
    public class LevelsOrderLine : ScriptableObject
    {
        [HideInInspector] public bool m_prepareForTestControlsLevel;

        [System.Serializable]
        public class GameLevelInfo
        {
            public string[] m_cutScenePrefabs;
            public string m_levelName;
        }

        /// <summary>
        /// Index into m_levelsInfo of the entry the next GetNextLevelToLoad call returns.
        /// </summary>
        [SerializeField]
        private int m_nextLevelToLoad;
        [SerializeField]
        private int m_lastLevelPlayed;

        public List<GameLevelInfo> m_levelsInfo;

        public int NextLevelToLoad
        {
            get
            {
                return m_nextLevelToLoad;
            }

            set
            {
                m_nextLevelToLoad = value;
            }
        }

        public int LastLevelPlayed
        {
            get
            {
                return m_lastLevelPlayed;
            }

            set
            {
                m_lastLevelPlayed = value;
            }
        }

        // Funcion que devuelve la primera escena del mundo actual
        public int GetFirstWorldLevel(int levelId)
        {
            var result = 0;

            // Levels come in runs of three starting at 1, 4, 7 and 10: 8 gives 7, 0 or a negative
            // id gives 1, and anything from 10 up gives 10.
            if(levelId < 4)
            {
                result = 1;
            }
            else if(levelId < 7)
            {
                result = 4;
            }
            else if(levelId < 10)
            {
                result = 7;
            }
            else
            {
                result = 10;
            }

            return result;
        }

        public GameLevelInfo GetNextLevelToLoad()
        {
            var currentLevelToLoadIndex = m_nextLevelToLoad;

            // The cursor moves before the return and wraps to 0 past the last entry: with 3
            // entries and cursor 2, this returns entry 2 and leaves the cursor at 0. An empty list
            // throws on the index.
            m_nextLevelToLoad++;

            if (m_nextLevelToLoad >= m_levelsInfo.Count)
                m_nextLevelToLoad = 0;

            return m_levelsInfo[currentLevelToLoadIndex];
        }

        public void PrepareLevelForReloading()
        {
            // Steps back one so the next call reloads the same level. After index 0 it wraps to
            // the last entry.
            m_nextLevelToLoad--;

            if (m_nextLevelToLoad < 0)
                m_nextLevelToLoad = m_levelsInfo.Count - 1;
        }

        public void PrepareForReturnToMainMenu()
        {
            for (int i = 0; i < m_levelsInfo.Count; ++i)
            {
                // Stops at the first match. With no MainMenu entry, the cursor stays unchanged.
                if (m_levelsInfo[i].m_levelName.Equals("MainMenu"))
                {
                    m_nextLevelToLoad = i;
                    break;
                }
            }
        }


    }
}
