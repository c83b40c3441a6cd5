/*
 * Builds the whole save snapshot from GlobalPersistentData. The constructor reads the current
 * values of the volume, crosshair, simplified-control and best-score settings. It converts the
 * unlocked levels, the halfway match, the level statistics and the character suit states into
 * their serializable forms, and keeps the PC settings object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [Serializable]
    public class DataToSave
    {
        public float m_currentAmbientColumeValue_;
        public float m_currentSFXVOlumeValue_;
        public float m_crossHairSpeed_;
        public bool m_simplifiedControlEnabled_;

        public float m_matchGameMaxIndividualScore_;
        public float m_matchGameMaxCoopScore_;        
        public LevelsUnlockContatiner_ToSave m_levelsUnlocked_;
        public MatchGameSaveData_ToSave m_matchGameSaveData_;

        public LevelStatistics_ToSave[] m_levelStatistics_;

        public CharacterSuitState_ToState[] m_characterSuitsState_;

        public PcSettings m_pcSettings;

        public DataToSave(GlobalPersistentData data)
        {
            m_currentAmbientColumeValue_ = data.m_currentAmbientVolumeValue.Value;
            m_currentSFXVOlumeValue_ = data.m_currentSFXVolumeValue.Value;
            m_crossHairSpeed_ = data.m_crossHairSpeed.Value;
            m_simplifiedControlEnabled_ = data.m_simplifiedControlEnabled.Value;
            m_matchGameMaxCoopScore_ = data.m_matchGameMaxCoopScore.Value;
            m_matchGameMaxIndividualScore_ = data.m_matchGameMaxIndividualScore.Value;
            m_levelsUnlocked_ = new LevelsUnlockContatiner_ToSave(data.m_levelsUnlocked);
            m_matchGameSaveData_ = new MatchGameSaveData_ToSave(data.m_matchGameSaveData);
            m_levelStatistics_ = ConvertLevelStatistics(data.m_levelStatistics);
            m_characterSuitsState_ = ConvertCharacterSuitsState(data.m_charactersSuitsStates);
            // This assigns the same PcSettings instance rather than a copy, so later changes to
            // data.m_pcSettings still show in this snapshot.
            m_pcSettings = data.m_pcSettings;
        }

        /// <summary>
        /// Builds one entry per list item in list order; an empty list gives an empty array, while
        /// a null list throws on Count.
        /// </summary>
        private CharacterSuitState_ToState[] ConvertCharacterSuitsState(List<CharacterSuitsState> originalData)
        {
            CharacterSuitState_ToState[] list = new CharacterSuitState_ToState[originalData.Count];
            for (int i = 0; i < originalData.Count; i++)
            {
                list[i] = new CharacterSuitState_ToState(originalData[i]);
            }
            return list;
        }

        /// <summary>
        /// The same one-to-one conversion for level statistics: each array index matches its list
        /// index, and a null list throws.
        /// </summary>
        private LevelStatistics_ToSave[] ConvertLevelStatistics(List<LevelStadistics> dataLevelStatistics)
        {
            LevelStatistics_ToSave[] originalData = new LevelStatistics_ToSave[dataLevelStatistics.Count];
            for (int i = 0; i < dataLevelStatistics.Count; i++)
            {
                originalData[i] = new LevelStatistics_ToSave(dataLevelStatistics[i]);
            }
            return originalData;
        }
    }    
}
