/*
 * Runs a list screen where Up and Down change the selected option. Each index change puts a focus
 * marker just left of the selected option and moves a second marker onto it. Back plays a sound
 * and switches to "MainDialog", but only while this screen has focus. A back icon object is active
 * exactly while this screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Rewired;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    using Data;
    
    public class ArcadeDialog : UINavigationScreen
    {
        #region Fields

        /// <summary>
        /// Marker that sits to the left of the selected option. It is switched on the first time an
        /// index is selected, so it can start inactive.
        /// </summary>
        public RectTransform m_focus;
        /// <summary>
        /// Marker moved to the selected option's exact local position.
        /// </summary>
        public RectTransform m_gas;
        public AudioData m_onBackSound;
        
        [TitleAttribute("Others")]
        public GameObject m_mainDialogBackIcon;
        
        #endregion

        #region Transitions
        
        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);
            
            m_mainDialogBackIcon.SetActive(true);
        }
        
        public override void Hide()
        {
            base.Hide();
            
            m_mainDialogBackIcon.SetActive(false);
        }
        
        #endregion
        
        #region Input
        
        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // For each player, Back is registered along with Up and Down.
                m_playersInput[i].AddInputEventDelegate(ToMainDialog, UpdateLoopType.Update,InputActionEventType.ButtonJustPressed, "Back");
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update,InputActionEventType.ButtonJustPressed, "Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
            }
        }
        
        #endregion

        #region Events
        
        protected override void OnIndexChanged()
        {
            // The marker is activated only when needed, so an inactive marker appears on the first
            // selection.
            if (!m_focus.gameObject.activeInHierarchy)
            {
                m_focus.gameObject.SetActive(true);
            }
            
            // x equals the option's x, minus half the marker width, minus half the option width.
            // With centred pivots this puts the marker's right edge on the option's left edge.
            // Example: option at x 100 with width 200 and marker width 40 gives 100 - 20 - 100 =
            // -20.
            m_focus.localPosition = new Vector2(m_options[m_currentIndex].transform.localPosition.x - m_focus.sizeDelta.x / 2f - m_options[m_currentIndex].GetComponent<RectTransform>().sizeDelta.x / 2f
                , m_options[m_currentIndex].transform.localPosition.y);
            
            m_gas.localPosition = m_options[m_currentIndex].transform.localPosition;
        }

        private void ToMainDialog(InputActionEventData data)
        {
            // DisableInput leaves this Back handler registered, so this focus check is what stops
            // it acting while another screen is active.
            if (!IsFocused)
                return;
            
            AudioManager.Instance.Play(this, m_onBackSound);
            m_mainController.ShowScreen("MainDialog");
        }
        
        private void ToNextOption(InputActionEventData data)
        {
            IncreaseIndex(1, data.playerId);
        }
        
        private void ToPreviousOption(InputActionEventData data)
        {
            DecreaseIndex(1, data.playerId);
        }
        #endregion
    }
}
