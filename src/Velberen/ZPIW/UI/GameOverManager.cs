/*
 * Drives the game-over scene. Initialize enables player one's Menu input map, fades in from black,
 * and turns multiplayer off unless the mode is ArcadeByLevel. It then activates the suit that
 * matches player one's character and opens the continue dialog. The credit count shown depends on
 * the mode, and Arcade with no credits left replaces the dialog with the game-over message.
 * ContinueGameOverYesOption reads m_currectCharacter and asks this class to hide the dialog.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class GameOverManager : UIMainController
    {
        [SerializeField]
        private GameObject m_gameOverMessage;
        [SerializeField]
        private Image m_fade;
        [SerializeField]
        private Text m_creditsText;

        #region Public Fields
        public GameObject m_creditsObject;
        public GlobalGameStats m_globalGameStats;
        public IntVariable m_creditsArcade;
        public IntVariable m_creditsHistoria;
        public AudioData m_mainTheme;
        public GameObject m_zpiwInputManager;
        public GameObject[] m_suits;
        [HideInInspector]
        public GameObject m_currectCharacter;
        #endregion

        #region Inherited methods
        protected override void Initialize()
        {
            base.Initialize();
            // Enables the "Menu" controller maps for Rewired player 0, the player that navigates
            // the continue dialog.
            Rewired.ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "Menu");
            m_fade.gameObject.SetActive(true);
            m_fade.DOFade(0, 1.5f);

            if (m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.ArcadeByLevel)
                m_globalGameStats.m_inMultiplayerMode.Value = false;

            ActiveCharacter();
            ShowScreenDependingOnCredits();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// In modes other than Arcade and Historia, credits stays 0, so those go straight to the
        /// game-over message. Historia never reaches the message here whatever its credits, and its
        /// credit counter object is hidden.
        /// </summary>
        private void ShowScreenDependingOnCredits()
        {
            ShowScreen("ContinueDialog");
            int credits = 0;
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Arcade)
            {
                credits = m_creditsArcade.Value;
            }
            else if(m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                credits = m_creditsHistoria.Value;
                m_creditsObject.SetActive(false);
            }
            m_creditsText.text = "x " + credits;

            if (credits <= 0 && m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia)
            {
                HideScreen("ContinueDialog");
                m_gameOverMessage.SetActive(true);
                TrySaveData();
            }
        }
        /// <summary>
        /// In Historia mode only, sets one credit, 2 lives, the last level played, ammo of 25/50/3,
        /// a score of 0 and the halfway flag on the match save taken from PersistentDataManager,
        /// then saves.
        /// </summary>
        private void TrySaveData()
        {
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                MatchGameSaveData data= PersistentDataManager.Instance.m_persistentData.m_matchGameSaveData;
                data.m_credits = 1;
                data.m_lives = 2;
                data.m_levelId = m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed;
                data.m_flamethrowerAmmo = 25;
                data.m_heavyMachinegunAmmo = 50;
                data.m_grenadeAmmo = 3;
                data.m_score = 0;
                data.m_existsHalfwayMatchGame = true;
                PersistentDataManager.Instance.SaveData();
            }
        }
        /// <summary>
        /// Picks a suit by substring match on the character asset's name, in the order written, and
        /// the first match wins. For example, a name containing "Dorothy_Halloween" gives index 3.
        /// A name that matches none falls back to index 0, and m_suits must have at least 10
        /// entries in this order.
        /// </summary>
        private void ActiveCharacter()
        {
            string characterName = m_globalGameStats.m_player1Character.name;
            int characterIndex=0;

            if (characterName.Contains("Momotaro_Normal"))
                characterIndex = 0;
            else if (characterName.Contains("Momotaro_Navidad"))
                characterIndex = 1;
            else if (characterName.Contains("Dorothy_Normal"))
                characterIndex = 2;
            else if (characterName.Contains("Dorothy_Halloween"))
                characterIndex = 3;
            else if (characterName.Contains("Dorothy_Navidad"))
                characterIndex = 4;
            else if (characterName.Contains("Blancanieves_Normal"))
                characterIndex = 5;
            else if (characterName.Contains("Blancanieves_Halloween"))
                characterIndex = 6;
            else if (characterName.Contains("Blancanieves_Navidad"))
                characterIndex = 7;
            else if (characterName.Contains("Blancanieves_Coneja"))
                characterIndex = 8;
            else if (characterName.Contains("Alicia_Normal"))
                characterIndex = 9;

            m_currectCharacter=m_suits[characterIndex];
            m_suits[characterIndex].SetActive(true);
        }
        #endregion
    }
}
