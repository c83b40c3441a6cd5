/*
 * Pop-up that offers either to resume the saved story game or to start a new one. On enable it
 * shows the saved level's number and localized name, scales the window in, and registers Confirm
 * and Back handlers for player 0. Each answer sets player 1's character, shrinks the window and
 * fades to black over 2 s. When the fade finishes, it writes the next level, lives, credits, ammo
 * and score into the shared variables, then loads the "Loading" scene. It also vibrates the
 * answering player's controller. The public ...WithButton methods let on-screen buttons take the
 * same path as the controller.
 */
using PelvaNix.Multilanguage;
using PelvaNix.VibrationManager;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class ContinueHistoriaGamePanel : AUIScreenController<IScreenProperties>
    {
        public GlobalGameStats m_globalGameStats;
        public GameObject m_momotaro;
        [SerializeField] private MatchGameSaveData m_saveData = null;

        [SerializeField] private IntVariable m_currentLives = null;
        [SerializeField] private IntVariable m_currentCredits = null;

        [SerializeField] private Ammo m_grenadeAmmo = null;
        [SerializeField] private Ammo m_heavyMachinegunAmmo = null;
        [SerializeField] private Ammo m_flamethrowerAmmo = null;

        [SerializeField] private IntVariable m_matchGameCurrentScore = null;

        public RectTransform m_questionWindow = null;
        public FadeTrigger m_fade = null;

        [TitleAttribute("Nombre de nivel", null, TitleAlignments.Left, true, true)]
        public Text m_nombreNivel = null;
        public MultilanguageStringsContainer m_levelNamesContainer = null;
        public LocalizationFontContainer m_localizationFontContainer = null;
        public Font m_japaneseFont = null;

        public float m_timeToScale = 0.5f;

        private Player m_playerInput;

        private bool m_alreadyAnimated = false;
        private bool m_alreadyAnswered = false;

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            m_playerInput = ReInput.players.GetPlayer(0);

            m_nombreNivel.text = string.Empty;
            // The font is picked once per Initialize from the container's UI text type, not again
            // on each enable.
            m_nombreNivel.font = m_localizationFontContainer.GetFont(LocalizationFontContainer.TypeOfText.UI);
        }

        void OnEnable()
        {
            m_alreadyAnswered = false;

            m_questionWindow.localScale = Vector3.zero;

            m_alreadyAnimated = false;

            // The name key is remapped while the displayed number stays the saved id. Levels 7–9
            // use keys 10–12 and levels 10–12 use keys 7–9, while others use their own id. Level
            // 8, for example, shows "8 - " plus the ID_NIVEL_11 string.
            int aux = m_saveData.m_levelId;
            // Any id of 13 or more shows "ENDING" instead of a level name.
            if (m_saveData.m_levelId < 13)
            {
                if (m_saveData.m_levelId >= 7 && m_saveData.m_levelId <= 9)
                {
                    aux = m_saveData.m_levelId + 3;
                }
                else if (m_saveData.m_levelId > 9)
                {
                    aux = m_saveData.m_levelId - 3;
                }
                m_nombreNivel.text = $"{m_saveData.m_levelId} - {m_levelNamesContainer.GetString("ID_NIVEL_" + aux)}";
            }
            else
            {
                m_nombreNivel.text = $"ENDING";
            }

            m_questionWindow.DOScale(1, m_timeToScale).SetEase(Ease.OutBack).onComplete = () =>
            {
                m_alreadyAnimated = true;
            };

            // Handlers are registered on every enable and removed in OnDisable, so each show of
            // the panel has one pair attached.
            InitInput();
        }

        void OnDisable()
        {
            FinalizeInput();
        }

        private void InitInput()
        {
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
            m_playerInput.AddInputEventDelegate(LoadPreviousGame, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            m_playerInput.AddInputEventDelegate(LoadNewGame, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        }

        private void FinalizeInput()
        {
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
            m_playerInput.RemoveInputEventDelegate(LoadPreviousGame);
            m_playerInput.RemoveInputEventDelegate(LoadNewGame);
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        }

        /// <summary>
        /// LoadPreviousGame still checks m_alreadyAnimated, so a click during the scale-in is
        /// ignored. The default-constructed event data then goes through the same player-id check
        /// for vibration.
        /// </summary>
        public void LoadPreviousGameWithButton()
        {
            if (!m_alreadyAnswered)
            {
                LoadPreviousGame(new InputActionEventData());
            }
        }

        public void LoadNewGameWithButton()
        {
            if (!m_alreadyAnswered)
            {
                LoadNewGame(new InputActionEventData());
            }
        }

        private void LoadPreviousGame(InputActionEventData data)
        {
            if (m_alreadyAnimated && !m_alreadyAnswered)
            {
                m_alreadyAnswered = true;
                // The character is assigned at once, before the shrink and fade, and the same
                // character is assigned on both answers.
                m_globalGameStats.m_player1Character = m_momotaro;
                m_questionWindow.DOScale(0, m_timeToScale).SetEase(Ease.InBack).onComplete = () =>
                {
                    m_fade.OnFinishFade += () =>
                    {
                        Debug.Log($"<color=#25FF7E>ToDo: Cargar la partida anterior (HISTORIA)</color>");

                        m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = m_saveData.m_levelId;

                        // Resumed games get at least 2 lives: a save with 0 or 1 gives 2, while a
                        // save with 3 keeps 3.
                        if (m_saveData.m_lives < 2)
                        {
                            m_currentLives.Value = 2;
                        }
                        else
                        {
                            m_currentLives.Value = m_saveData.m_lives;
                        }
                        m_currentCredits.Value = m_saveData.m_credits;

                        m_grenadeAmmo.SetAmmo(m_saveData.m_grenadeAmmo);
                        m_heavyMachinegunAmmo.SetAmmo(m_saveData.m_heavyMachinegunAmmo);
                        m_flamethrowerAmmo.SetAmmo(m_saveData.m_flamethrowerAmmo);

                        // Saved ammo counts are restored, but the infinite flag follows the
                        // current cheat setting rather than anything in the save.
                        m_grenadeAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;
                        m_heavyMachinegunAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;
                        m_flamethrowerAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;

                        m_matchGameCurrentScore.Value = m_saveData.m_score;

                        // All shared values are written first, so whatever runs after the scene
                        // change reads the restored state.
                        SceneManager.LoadScene("Loading");
                    };

                    m_fade.Fade(Color.clear, Color.black, 2.0f);
                };

                // Player id 0 vibrates Player1, and any other id vibrates Player2.
                if (data.playerId == 0)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player2);
                }
            }
        }

        private void LoadNewGame(InputActionEventData data)
        {
            if (m_alreadyAnimated && !m_alreadyAnswered)
            {
                m_alreadyAnswered = true;
                m_globalGameStats.m_player1Character = m_momotaro;
                m_questionWindow.DOScale(0, m_timeToScale).SetEase(Ease.InBack).onComplete = () =>
                {
                    m_fade.OnFinishFade += () =>
                    {
                        // A new story game always starts at level 1 with 2 lives, 1 credit,
                        // default ammo and a score of 0, ignoring the save data.
                        m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 1;

                        m_currentLives.Value = 2;
                        m_currentCredits.Value = 1;

                        m_heavyMachinegunAmmo.SetAmmoToDefault();
                        m_flamethrowerAmmo.SetAmmoToDefault();
                        m_grenadeAmmo.SetAmmoToDefault();

                        m_grenadeAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;
                        m_heavyMachinegunAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;
                        m_flamethrowerAmmo.Infinite = m_globalGameStats.m_debugCheats.Value;

                        m_matchGameCurrentScore.Value = 0;

                        SceneManager.LoadScene("Loading");
                    };

                    m_fade.Fade(Color.clear, Color.black, 2.0f);
                };

                if (data.playerId == 0)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player2);
                }
            }
        }

        protected override void OnPropertiesSet()
        {
            // Do nothing
        }
    }
}
