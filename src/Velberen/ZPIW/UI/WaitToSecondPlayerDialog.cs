/*
 * Dialog shown while waiting for a second player to join. If a controller connects while it has
 * focus and the second Rewired player is playing, it turns multiplayer mode on and opens the
 * second character selection. Back turns multiplayer mode off and returns to the first character
 * selection. Each exit path hides this dialog before showing the next screen.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using Velberen.ZPIW.Data;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class WaitToSecondPlayerDialog : UINavigationScreen
    {
        #region Behaviour Parameters
        [Title("Behaviour Parameters")]
        public GameObject m_overlay;
        public GlobalGameStats m_globalGameStats;

        public SelectCharacterDialog m_initialSelectCharacterDialog;
        #endregion

        public override void Show(IScreenProperties properties = null)
        {
            // The overlay is shown before the base Show and hidden before the base Hide.
            m_overlay.SetActive(true);
            base.Show(properties);
        }

        public override void Hide()
        {
            m_overlay.SetActive(false);
            base.Hide();
        }

        #region Base Class' Methods

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(HideOnBack,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Back");
            }
        }

        protected override void DisableInput()
        {    
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(HideOnBack);
            }
        }
        protected override void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
        {
            // Base handling runs first, even when the dialog is unfocused; only the mode switch
            // depends on focus.
            base.OnControllerConnected(args);
            if(!IsFocused) return;

            // Once player 2 plays (PCInputHandler has given it the second pad), switches to
            // multiplayer and opens the second character selection.
            if (Rewired.ReInput.players.GetPlayer(1).isPlaying)
            {
                m_globalGameStats.m_inMultiplayerMode.Value = true;
                Hide();
                m_mainController.ShowScreen("SelectCharacter2Dialog");
            }
        }
        #endregion

        /// <summary>
        /// Método que se llama cuando se presiona el botón de Back o se pulsa en escape.
        /// </summary>
        /// <param name="data">datos de eventual función.</param>
        private void HideOnBack(Rewired.InputActionEventData data)
        {
            if(!IsFocused) return;

            // Clears the multiplayer flag, so returning to the first character selection leaves
            // the game in single-player mode.
            m_globalGameStats.m_inMultiplayerMode.Value = false;
            Hide();
            m_mainController.ShowScreen(m_initialSelectCharacterDialog.name);
        }
    }
}
