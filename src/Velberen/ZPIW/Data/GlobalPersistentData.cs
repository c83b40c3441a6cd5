/*
 * Gathers the game's persistent settings and progress in one asset and moves them between save
 * data and the variable assets. SetGlobalData spreads a loaded DataToSave over volumes, controls,
 * best match scores, unlocked levels, level statistics, suit states, match game progress and PC
 * settings. PrepareDataForBuild, run from an inspector button, resets only the progress parts to
 * new-player values.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Velberen.ZPIW.Data.Data;
using Sirenix.OdinInspector;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Stats/GlobalPersistentData")]
    public class GlobalPersistentData : ScriptableObject
    {
        public Velberen.Plugins.Utils.FloatVariable m_currentAmbientVolumeValue;
        public Velberen.Plugins.Utils.FloatVariable m_currentSFXVolumeValue;
        public Velberen.Plugins.Utils.FloatVariable m_crossHairSpeed;
        public Velberen.Plugins.Utils.BoolVariable m_simplifiedControlEnabled;

        public LevelsUnlockedContainer m_levelsUnlocked;
        public Velberen.Plugins.Utils.FloatVariable m_matchGameMaxIndividualScore;
        public Velberen.Plugins.Utils.FloatVariable m_matchGameMaxCoopScore;
        /// <summary>
        /// Matched to the saved arrays by position, as is m_charactersSuitsStates below, so the
        /// asset lists and the save must keep the same order and length.
        /// </summary>
        public List<LevelStadistics> m_levelStatistics;

        public List<CharacterSuitsState> m_charactersSuitsStates;

        public MatchGameSaveData m_matchGameSaveData;

        [Title("Other")]
        public GlobalGameStats m_globalGameStats;
        public Velberen.Plugins.Utils.IntVariable m_matchGameCurrentScore;

        //PC
        public bool m_mustInitializePcSettings;
        public PcSettings m_pcSettings;

        /// <summary>
        /// Each loop runs over the asset's own list and reads the saved array with the same index
        /// i. A save with fewer entries than the asset throws IndexOutOfRangeException, and surplus
        /// saved entries are ignored.
        /// </summary>
        public void SetGlobalData(DataToSave data)
        {
            m_currentAmbientVolumeValue.Value = data.m_currentAmbientColumeValue_;
            m_currentSFXVolumeValue.Value = data.m_currentSFXVOlumeValue_;
            m_crossHairSpeed.Value = data.m_crossHairSpeed_;
            m_simplifiedControlEnabled.Value = data.m_simplifiedControlEnabled_;
            m_matchGameMaxIndividualScore.Value = data.m_matchGameMaxIndividualScore_;
            m_matchGameMaxCoopScore.Value = data.m_matchGameMaxCoopScore_;
            m_levelsUnlocked.SetJsonData(data.m_levelsUnlocked_);
            CreateLevelStatistics(data.m_levelStatistics_);

            for (int i = 0; i < m_charactersSuitsStates.Count; i++)
            {
                m_charactersSuitsStates[i].SetJsondata(data.m_characterSuitsState_[i]);
            }

            m_matchGameSaveData.SetJsonData(data.m_matchGameSaveData_);

            //PC
            SetPcSettings(data.m_pcSettings);
        }

        private void CreateLevelStatistics(LevelStatistics_ToSave[] data)
        {
            for (int i = 0; i < m_levelStatistics.Count; i++)
            {
                m_levelStatistics[i].SetJsonData(data[i]);
            }
        }

        /// <summary>
        /// Puts every held record back to the values a new player starts with.
        /// </summary>
        [Button("Prepare data for build", ButtonSizes.Small)]
        void PrepareDataForBuild()
        {
            // Volumes, crosshair speed, simplified control, best match scores and PC settings are
            // not touched by this reset.
            m_levelsUnlocked.PrepareForBuild();
            foreach (LevelStadistics levelStatistics in m_levelStatistics)
            {
                levelStatistics.PrepareForBuild();
            }
            foreach (CharacterSuitsState suitsState in m_charactersSuitsStates)
            {
                suitsState.PrepareForBuild();
            }
            m_matchGameSaveData.PrepareForBuild();
        }

        //PC
        void SetPcSettings(PcSettings pcSettings)
        {
            // A loaded PC section is applied to the screen at once; a missing one creates defaults
            // and flags them for initialization.
            if (pcSettings != null)
            {
                m_pcSettings = pcSettings;
                m_pcSettings.ApplySettings();
            }
            else
            {
                m_pcSettings = new PcSettings();
                // Nothing in this class sets this flag back to false.
                m_mustInitializePcSettings = true;
            }
        }
    }
}
