/*
 * Keeps a level's best combo, its scores and its destruction percentage, plus four per-character
 * flags, each held in a reference wrapper. PrepareForBuild clears them all, and SetJsonData
 * overwrites them from a saved LevelStatistics_ToSave.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Data/LevelStadistics")]
    public class LevelStadistics : ScriptableObject
    {
        public Velberen.Plugins.Utils.IntReference m_maxCombo;
        public Velberen.Plugins.Utils.FloatReference m_maxTotalScore;
        public Velberen.Plugins.Utils.FloatReference m_maxTotalScoreMultiplayer;
        public Velberen.Plugins.Utils.FloatReference m_maxDestructionPercentage;

        /// <summary>
        /// One flag for each entry of PlayableCharactersContainer.PlayableCharacters, in the same
        /// order.
        /// </summary>
        [Title("Nivel superado por:")]
        public Velberen.Plugins.Utils.BoolReference m_momotaro;
        public Velberen.Plugins.Utils.BoolReference m_dorothy;
        public Velberen.Plugins.Utils.BoolReference m_alicia;
        public Velberen.Plugins.Utils.BoolReference m_blancanieves;

        /// <summary>
        /// Zeroes every score and clears every character flag, so a build starts with no recorded
        /// results.
        /// </summary>
        public void PrepareForBuild()
        {
            m_maxCombo.Value = 0;
            m_maxTotalScore.Value = 0;
            m_maxTotalScoreMultiplayer.Value = 0;
            m_maxDestructionPercentage.Value = 0;
            m_momotaro.Value = false;
            m_dorothy.Value = false;
            m_alicia.Value = false;
            m_blancanieves.Value = false;
        }

        /// <summary>
        /// Copies field for field with no merging, so a lower saved score replaces a higher one
        /// held in the asset; data must not be null.
        /// </summary>
        public void SetJsonData(LevelStatistics_ToSave data)
        {
            m_maxCombo.Value = data.m_maxCombo;
            m_maxTotalScore.Value = data.m_maxTotalScore;
            m_maxTotalScoreMultiplayer.Value = data.m_maxTotalScoreMultiplayer;
            m_maxDestructionPercentage.Value = data.m_maxDestructionPercentage;
            m_momotaro.Value = data.m_momotaro;
            m_dorothy.Value = data.m_dorothy;
            m_alicia.Value = data.m_alicia;
            m_blancanieves.Value = data.m_blancanieves;
        }
    }
}
