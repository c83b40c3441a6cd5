/*
 * Handles choosing yes in the game-over continue dialog. Each player's Confirm button is bound to
 * Select. Selecting vibrates the chooser's pad, spends an arcade credit in Arcade mode, resets
 * both players' lives to 2 and their ammo to defaults, and saves a halfway match in Historia mode.
 * It then plays the revival effects and fades to black before loading the Loading scene. It relies
 * on its main controller being a GameOverManager, for the shown character and for hiding the
 * dialog.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using DG.Tweening;
using PelvaNix.Scripts;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using PelvaNix.VibrationManager;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Velberen.ZPIW.UI
{
    public class ContinueGameOverYesOption : AUIOption
    {
        public GlobalGameStats m_globalGameStats;
        public Ammo m_flamethrowerAmmoP1;
        public Ammo m_heavyMachinegunAmmoP1;
        public Ammo m_grenadeAmmoP1;
        public IntVariable m_currentLivesP1;
        public Ammo m_flamethrowerAmmoP2;
        public Ammo m_heavyMachinegunAmmoP2;
        public Ammo m_grenadeAmmoP2;
        public IntVariable m_currentLivesP2;
        public IntVariable m_creditsArcade;
        public IntVariable m_creditsHistoria;
        public AudioData m_jugadorAparece;
        [SerializeField]
        private ParticleSystem m_hazDeLuzParticles, m_humoParticles;
        [SerializeField]
        private GameObject m_playerNacerParticles;
        [SerializeField]
        private Image m_fade;
        [SerializeField]
        private MatchGameSaveData m_saveData;

        #region Private Fields
        private GameOverManager m_gameOverManager;
        #endregion

        #region Inherited methods
        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            // The cast yields null if the main controller is not a GameOverManager, and DoSelect
            // would then fail when it reads the character.
            m_gameOverManager = m_mainController as GameOverManager;
        }
        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                // Binds Select to a just-pressed Confirm on every player's input; DisableInput
                // removes the same delegate from each one.
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(Select, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }
        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(Select);
            }
        }
        protected override void DoSelect(int playerId = 0)
        {
            // Player id 0 vibrates player one's pad; any other id vibrates player two's.
            if (playerId == 0)
            {
                VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player1);
            }
            else
            {
                VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player2);
            }
            // Credits are spent only in Arcade mode; m_creditsHistoria is not decremented here.
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Arcade)
                m_creditsArcade.Value--;

            m_currentLivesP1.Value = 2;
            m_currentLivesP2.Value = 2;

            m_grenadeAmmoP1.SetAmmoToDefault();
            m_heavyMachinegunAmmoP1.SetAmmoToDefault();
            m_flamethrowerAmmoP1.SetAmmoToDefault();

            m_grenadeAmmoP2.SetAmmoToDefault();
            m_heavyMachinegunAmmoP2.SetAmmoToDefault();
            m_flamethrowerAmmoP2.SetAmmoToDefault();

            // A single chained assignment gives all six ammo assets the current debug cheat flag
            // as their Infinite value.
            m_grenadeAmmoP1.Infinite = m_heavyMachinegunAmmoP1.Infinite = m_flamethrowerAmmoP1.Infinite =
            m_grenadeAmmoP2.Infinite = m_heavyMachinegunAmmoP2.Infinite = m_flamethrowerAmmoP2.Infinite  = m_globalGameStats.m_debugCheats.Value;

            TrySaveData();

            AudioManager.Instance.Play(this, m_jugadorAparece);

            // Both systems jump to 3 s before the end of m_hazDeLuzParticles' duration;
            // m_humoParticles uses that same duration. MainModule is a handle onto the particle
            // system, so setting loop on the local copy changes the system itself.
            m_hazDeLuzParticles.time = m_hazDeLuzParticles.main.duration - 3;
            ParticleSystem.MainModule hazDeLuzMain = m_hazDeLuzParticles.main;
            hazDeLuzMain.loop = false;
            m_humoParticles.time = m_hazDeLuzParticles.main.duration - 3;
            ParticleSystem.MainModule humoMain = m_humoParticles.main;
            humoMain.loop = false;

            m_playerNacerParticles.SetActive(true);

            m_gameOverManager.m_currectCharacter.GetComponent<Animator>().SetTrigger("Levantarse");

            // Waits 3 s and then fades in over 1.5 s, so the level is prepared for reloading and
            // the Loading scene opens about 4.5 s after the choice.
            Tween fadeTween = m_fade.DOFade(1, 1.5f).SetDelay(3);
            fadeTween.onComplete = () =>
            {
                m_globalGameStats.m_currentLevelOrderLine.PrepareLevelForReloading();
                SceneManager.LoadScene("Loading");
            };

            // The dialog is hidden right away, while the particles, animation and fade are still
            // running.
            m_gameOverManager.HideScreen("ContinueDialog");
        }

        /// <summary>
        /// Focus scales the option by 1.5 and OnLostFocus divides by 1.5, so the size only comes
        /// back if the two calls are paired.
        /// </summary>
        protected override void OnFocus()
        {
            transform.localScale *= 1.5f;
            Debug.Log("Focus: S\u00ED");
        }

        protected override void OnLostFocus()
        {
            transform.localScale /= 1.5f;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Applies only in Historia mode. It writes fixed values into m_saveData: the current
        /// Historia credits, 2 lives, the last level played, ammo of 25/50/3, a score of 0 and the
        /// halfway-match flag. It then asks PersistentDataManager to save.
        /// </summary>
        private void TrySaveData()
        {
            if(m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                m_saveData.m_credits = m_creditsHistoria.Value;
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

        #endregion
    }
}
