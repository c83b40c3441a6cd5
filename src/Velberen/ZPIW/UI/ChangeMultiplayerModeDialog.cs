/*
 * Shows a dialog over the arcade menu where players move a highlight strip up and down a list of
 * options, or press Back to return to the arcade dialog. Show takes focus from the arcade dialog
 * and turns the overlay on before the base class shows the screen. Hide turns the overlay off
 * after the base hide. Per-player handlers are added in InitInput and removed by the same method
 * references in DisableInput. Each index change moves the strip to the newly current option.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Data;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class ChangeMultiplayerModeDialog : UINavigationScreen
    {
        #region Audiovisual parameters
        
        [Title("Audiovisual parameters")]
        public GameObject m_overlay;
        public Image m_strip;
        public AudioData m_onBackSound;
        #endregion
        #region Behaviour Parameters
        #region Previous fields

        public ArcadeDialog m_arcadeDialog;
        #endregion
        #endregion


        public override void Show(IScreenProperties properties = null)
        {
            
            m_arcadeDialog.IsFocused = false;
            m_overlay.SetActive(true);
            base.Show(properties);
        }

        public override void Hide()
        {
            base.Hide();
            m_overlay.SetActive(false);
        }

        #region Base Class' Methods

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Each handler is added for every player input, so any player can navigate. Back,
                // Up and Down react only on the frame the button is first pressed.
                m_playersInput[i].AddInputEventDelegate(ToArcadeDialog,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Back");
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Down");
            }
        }

        protected override void DisableInput()
        {    
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(ToArcadeDialog);

            }
        }
        /// <summary>
        /// Down moves one step forward through the options and Up one step back, through the base
        /// class index helpers.
        /// </summary>
        private void ToNextOption(Rewired.InputActionEventData data)
        {
            IncreaseIndex(1,data.playerId);
        }
        
        private void ToPreviousOption(Rewired.InputActionEventData data)
        {
            DecreaseIndex(1,data.playerId);
        }

        protected override void OnIndexChanged()
        {
            base.OnIndexChanged();

            // Runs after the base update, so m_currentIndex already holds the new index when the
            // strip is moved.
            m_strip.transform.localPosition = m_options[m_currentIndex].transform.localPosition;
            m_strip.transform.localPosition = m_options[m_currentIndex].transform.localPosition;

        }
        #endregion


        private void ToArcadeDialog(Rewired.InputActionEventData data)
        {
            // The handler stays registered until DisableInput, so this check keeps a Back press
            // from acting while the dialog is not focused.
            if (IsFocused)
            {
                AudioManager.Instance.Play(this,m_onBackSound);
                m_mainController.ShowScreen("ArcadeDialog");
            }
        }

    }
}
