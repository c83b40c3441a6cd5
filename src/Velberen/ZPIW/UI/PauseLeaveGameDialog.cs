/*
 * Runs a pause-menu dialog that either returns to play or fades out and leaves the match. When it
 * becomes visible, it blocks pausing and switches each player's Rewired maps from category 0 to
 * category 1. When it becomes invisible, it reverses that switch, allows pausing again and calls
 * PauseManager.Pause. Gaining focus shows the two buttons and the cursor, and losing focus hides
 * them. Both the Back input and the on-screen leave button reach LeaveGame, which hides the
 * buttons, registers a fade-finished callback that may save before loading the "Loading" scene,
 * and then starts the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Velberen.Plugins.Utils;
using Rewired;
using PelvaNix.Scripts;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.UI
{
    public class PauseLeaveGameDialog : UINavigationScreen
    {
        #region Parameters
        public FadeTrigger m_fade;
        #endregion

        #region Cached Components
        [SerializeField]
        LevelsOrderLine m_levelsOrderLine;
        [SerializeField]
        BoolVariable m_gameIsPaused;
        [SerializeField]
        MatchGameSaveData m_saveData;
        /// <summary>
        /// Filled in Initialize by casting the base layer controller with `as`. The layer must
        /// really be a UIDialogLayerController, because ReturnToGame dereferences this field.
        /// </summary>
        UIDialogLayerController m_dialogLayerController;

        public Button m_leaveGameButton;
        public Button m_continueGameButton;

        /// <summary>
        /// Set by the first LeaveGameWithButton call, after which later calls return early, so
        /// repeated clicks start one leave sequence.
        /// </summary>
        private bool m_buttonAnswered;
        #endregion

        #region Logic

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);

            m_dialogLayerController = m_layerController as UIDialogLayerController;
        }

        protected override void OnVisible()
        {
            base.OnVisible();

            // Pausing stays blocked while the dialog is merely visible. OnFocus allows it again,
            // so pausing is allowed only while this dialog holds focus or after it hides.
            PauseManager.Instance.m_pauseAllowed.Value = false;

            // For each player whose maps include category 1, category 0 is disabled and category 1
            // enabled. OnInvisible undoes this for the same players.
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                if (m_playersInput[i].controllers.maps.ContainsMapInCategory(1) && m_playersInput[i].controllers != null)
                {
                    m_playersInput[i].controllers.maps.SetMapsEnabled(false, 0);
                    m_playersInput[i].controllers.maps.SetMapsEnabled(true, 1);
                }
            }

        }

        protected override void OnFocus()
        {
            base.OnFocus();
            // Counterpart of OnLostFocus: the pause permission, the cursor and the buttons all
            // follow the focus state together.
            PauseManager.Instance.m_pauseAllowed.Value = true;

            Cursor.visible = true;
            if (PCInputHandler.Instance != null)
            {
                PCInputHandler.Instance.m_hasToHideCursor = false;
            }
            
            // The buttons are shown only while focused, so clicks cannot reach a dialog that has
            // lost focus.
            SetButtonState(true);
        }

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            PauseManager.Instance.m_pauseAllowed.Value = false;

            Cursor.visible = false;
            if (PCInputHandler.Instance != null)
            {
                PCInputHandler.Instance.m_hasToHideCursor = true;
            }
            
            SetButtonState(false);
        }

        protected override void OnInvisible()
        {
            base.OnInvisible();

            // Pausing is allowed again first, then PauseManager.Pause is called with a default
            // InputActionEventData because no real input event exists here.
            PauseManager.Instance.m_pauseAllowed.Value = true;
            PauseManager.Instance.Pause(new InputActionEventData());

            for (int i = 0; i < m_playersInput.Count; i++)
            {
                if (m_playersInput[i].controllers.maps.ContainsMapInCategory(1) && m_playersInput[i].controllers != null)
                {
                    m_playersInput[i].controllers.maps.SetMapsEnabled(true, 0);
                    m_playersInput[i].controllers.maps.SetMapsEnabled(false, 1);
                }
            }
        }

        /// <summary>
        /// Back leaves, while Start and Confirm both return to play. Every player in m_playersInput
        /// gets the same bindings, so any of them can answer. All three react on release rather
        /// than press.
        /// </summary>
        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(LeaveGame, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Back");
                m_playersInput[i].AddInputEventDelegate(ReturnToGame, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Start");
                m_playersInput[i].AddInputEventDelegate(ReturnToGame, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Confirm");
            }
        }

        /// <summary>
        /// Removes handlers by delegate only, without naming the actions that InitInput registered
        /// them under.
        /// </summary>
        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ReturnToGame);
                m_playersInput[i].RemoveInputEventDelegate(LeaveGame);
            }
        }

        /// <summary>
        /// Besides hiding, this clears the dialog layer's current screen so the layer no longer
        /// holds this dialog as active.
        /// </summary>
        void ReturnToGame(InputActionEventData data)
        {
            Hide();
            m_dialogLayerController.m_currentScreen = null;
        }

        void LeaveGame(InputActionEventData data)
        {
            //Desactiva los botones para que no se pueda salir varias veces
            SetButtonState(false);
            IsFocused = false;

            //Al terminar el Fade salimos de la partida
            m_fade.OnFinishFade += (() =>
            {
                m_gameIsPaused.Value = false;

                // Restores the ambient songs to the stored ambient volume, passing 0 as the second
                // argument, before the scene changes.
                float ambientVol = PersistentDataManager.Instance.m_persistentData.m_currentAmbientVolumeValue.Value;
                AudioManager.Instance.SetAmbientSongsVolume(ambientVol, 0f);

                TrySaveGame();

                // The level-order index is set to 0 before the "Loading" scene is loaded.
                m_levelsOrderLine.NextLevelToLoad = 0;
                SceneManager.LoadScene("Loading");
            });

            //Primero iniciamos un Fade in para oscurecer la pantalla poco a poco
            m_fade.Fade(Color.clear, Color.black, 1f);
        }

        void TrySaveGame()
        {
            // Saves only when m_pruebaControl is false and the game mode is Historia. In every
            // other case leaving writes nothing. The halfway flag is set before SaveData is
            // called.
            if(LevelManager.Instance.m_levelData.m_pruebaControl == false && LevelManager.Instance.m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                m_saveData.m_existsHalfwayMatchGame = true;
                PersistentDataManager.Instance.SaveData();
            }
        }

        void SetButtonState(bool state)
        {
            m_leaveGameButton.gameObject.SetActive(state);
            m_continueGameButton.gameObject.SetActive(state);
        }
        #endregion

        /// <summary>
        /// Button path for leaving. It passes a default InputActionEventData, since LeaveGame does
        /// not read its argument.
        /// </summary>
        public void LeaveGameWithButton()
        {
            if (m_buttonAnswered) { return; }
            m_buttonAnswered = true;

            LeaveGame(new InputActionEventData());
        }

        /// <summary>
        /// Button path for returning. It has no repeat guard, so each call hides the dialog and
        /// clears the layer's screen again.
        /// </summary>
        public void ReturnToGameWithButton()
        {
            ReturnToGame(new InputActionEventData());
        }
    }


}
