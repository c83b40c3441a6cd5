/*
 * Main-menu option that starts an arcade game. On selection it switches the global game mode to
 * Arcade, clears the level-selection flag and resets shared credits, lives, ammo and score. It
 * then opens the multiplayer mode dialog. While the option is focused it also shows a records
 * panel with the best individual and cooperative scores, which are formatted into text on the
 * first focus only.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


namespace Velberen.ZPIW.UI
{
    public class PartidaArcadeOption : SimpleOption
    {
        #region Multiplayer parameters
        [Title("Multiplayer parameters")]
        public ChangeMultiplayerModeDialog m_changeMultiplayerModeDialog;
        #endregion
        #region Previous fields
        [Title("Previous fields")]
        [SerializeField]
        private BoolVariable m_isArcadeLevelSelection;
        [SerializeField] private FloatVariable m_matchGameIndividualScore;
        [SerializeField] private FloatVariable m_matchGameCoopScore;
        [SerializeField] private GameObject m_records;
        [SerializeField] private Text m_scoreIndividualText;
        [SerializeField] private Text m_scoreCoopText;
        [SerializeField] private GlobalGameStats m_globalGameStats;
        [SerializeField] private IntVariable m_currentLivesP1;
        [SerializeField] private IntVariable m_currentLivesP2;
        [SerializeField] private IntVariable m_currentCredits;
        [SerializeField]
        private Ammo m_currentGrenadeAmmoP1;
        [SerializeField]
        private Ammo m_currentHeavyMachinegunAmmoP1;
        [SerializeField]
        private Ammo m_currentFlamethrowerAmmoP1;
        [SerializeField]
        private Ammo m_currentGrenadeAmmoP2;
        [SerializeField]
        private Ammo m_currentHeavyMachinegunAmmoP2;
        [SerializeField]
        private Ammo m_currentFlamethrowerAmmoP2;
        [SerializeField]
        private IntVariable m_matchGameCurrentScore;
        #endregion

        /// <summary>
        /// Set on the first focus and never cleared in this class, so the score texts are written
        /// once per component lifetime.
        /// </summary>
        private bool m_alreadyScoreInText;

        protected override void DoSelect(int playerId = 0)
        {
            m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.Arcade;
            m_isArcadeLevelSelection.Value = false;

            // Values are reset before the next screen is opened and before the base selection
            // runs.
            RestartValues();
            // The screen is looked up by the dialog's GameObject name.
            m_mainController.ShowScreen(m_changeMultiplayerModeDialog.name);
            
            
            base.DoSelect(playerId);
        }

        private void RestartValues()
        {
            m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.Arcade;
            // Each new arcade run gets 1 credit and 2 lives per player, and both players' ammo
            // returns to its defaults.
            m_currentCredits.Value = 1;
            m_currentLivesP1.Value = 2;
            m_currentLivesP2.Value = 2;
            m_currentHeavyMachinegunAmmoP1.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP1.SetAmmoToDefault();
            m_currentGrenadeAmmoP1.SetAmmoToDefault();
            m_currentHeavyMachinegunAmmoP2.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP2.SetAmmoToDefault();
            m_currentGrenadeAmmoP2.SetAmmoToDefault();
            
            // With the debug cheats flag on, every ammo type of both players is made infinite
            // after being reset.
            if ( m_globalGameStats.m_debugCheats.Value )
            {
                m_currentHeavyMachinegunAmmoP1.Infinite = true;
                m_currentFlamethrowerAmmoP1.Infinite = true;
                m_currentGrenadeAmmoP1.Infinite = true;
                m_currentHeavyMachinegunAmmoP2.Infinite = true;
                m_currentFlamethrowerAmmoP2.Infinite = true;
                m_currentGrenadeAmmoP2.Infinite = true;
            }

            m_matchGameCurrentScore.Value = 0;
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            m_records.gameObject.SetActive(true);
            if (!m_alreadyScoreInText)
            {
                m_alreadyScoreInText = true;
                // Scores are rounded to whole numbers and grouped in thousands. For example,
                // 12345.6 becomes 12346 and shows as 12,346 under a culture that uses commas.
                m_scoreIndividualText.text = $"{Mathf.RoundToInt(m_matchGameIndividualScore.Value):#,##0}";
                m_scoreCoopText.text = $"{Mathf.RoundToInt(m_matchGameCoopScore.Value):#,##0}";
            }
        }

        protected override void OnLostFocus()
        {
            m_records.gameObject.SetActive(false);
        }
    }
}
