using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using Rewired;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Velberen.ZPIW.Managers;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class ContinueGameOverNoOption : AUIOption
    {
        [SerializeField]
        private GameObject m_gameOverMessage;
        [SerializeField]
        private GlobalGameStats m_globalGameStats;
        [SerializeField]
        private MatchGameSaveData m_saveData;

        #region AUIOption

        /// <summary>
        /// Called to init the inputs
        /// </summary>
        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(Select, UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        /// <summary>
        /// Called when the Screen is disabled
        /// </summary>
        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(Select);
            }
        }

        /// <summary>
        /// Called when the Confirm key is pressed
        /// </summary>
        /// <param name="playerId">The id of the player that selects the option</param>
        protected override void DoSelect(int playerId = 0)
        {
            // Any id other than 0 vibrates player 2.
            if (playerId == 0)
            {
                VibrationManager.Instance.SetVibration(VibrationType.BotonNormal, PlayerVibration.Player1);
            }
            else
            {
                VibrationManager.Instance.SetVibration(VibrationType.BotonNormal, PlayerVibration.Player2);
            }

            // The data is saved before the message appears and the dialog hides, so the progress
            // is already stored if the game-over flow moves on.
            TrySaveData();

            // Activate the game over message
            m_gameOverMessage.SetActive(true);

            //Closes the ContinueDialog
            m_mainController.HideScreen("ContinueDialog");
        }

        private void TrySaveData()
        {
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                // Declining resets the match to fixed starting values and a zero score, but still
                // marks a halfway match as existing.
                m_saveData.m_credits = 2;
                m_saveData.m_lives = 2;
                m_saveData.m_levelId = m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed;
                m_saveData.m_flamethrowerAmmo = 25;
                m_saveData.m_heavyMachinegunAmmo = 50;
                m_saveData.m_grenadeAmmo = 3;
                m_saveData.m_score = 0;
                m_saveData.m_existsHalfwayMatchGame = true;

                PersistentDataManager.Instance.SaveData();
            }          
        }

        /// <summary>
        /// Called when the option recives the focus
        /// </summary>
        protected override void OnFocus()
        {
            // The focus scale multiplies the current scale and lost focus divides it, so the calls
            // must stay paired or the size will drift.
            transform.localScale *= 1.5f;
        }

        /// <summary>
        /// Called when the option  loses the focus
        /// </summary>
        protected override void OnLostFocus()
        {
            transform.localScale /= 1.5f;
        }

        #endregion
    }
}
