/*
 * Settings option that lets a player step through Unity full-screen modes with Left and Right and
 * apply the chosen one with Confirm. It keeps two indices, both integer values of Unity's
 * FullScreenMode: m_currentDisplayIndex is the mode in effect and m_selectedDisplayIndex is the
 * one displayed. Both start from Screen.fullScreenMode on Initialize. The select-button label is
 * visible only while the two differ. Applying writes the index to the persistent PC settings and
 * to Screen.fullScreenMode. Input is registered on the owning navigation screen's player inputs,
 * and the handlers act only while this option is focused.
 */
using PelvaNix.Multilanguage;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


namespace Velberen.ZPIW.UI
{
    public class DisplayOption : AUIOption
    {
        #region DisplayOption Parameters
        
        [Title("Display Option Parameters")]
        public GameObject m_selectButtonLabel;
        public MultilanguageStringsContainer m_multilanguageStringsContainer;
        #endregion
        

        private int m_selectedDisplayIndex;
        private int m_currentDisplayIndex;
        
        #region Base Class' Methods
        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            SetInitialDisplayMode();
        }


        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                // Handlers hang on the navigation screen's player inputs rather than on the
                // option. Other options registered there receive the same presses, and the
                // IsFocused checks decide which one reacts.
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(SelectNextDisplayMode,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Right");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(SelectPreviousDisplayMode,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Left");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(ConfirmSelectedDisplayMode,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Confirm");
            }
        }

        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(SelectNextDisplayMode, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Right");
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(SelectPreviousDisplayMode, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Left");
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(ConfirmSelectedDisplayMode, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        protected override void OnFocus()
        {
            m_optionLeftArrow.gameObject.SetActive(true);
            m_optionRightArrow.gameObject.SetActive(true);
            // On focus, the select label appears only if a different mode is pending.
            m_selectButtonLabel.SetActive(m_currentDisplayIndex != m_selectedDisplayIndex);
            
            m_optionLeftArrow.color = m_focusedColor;
            m_optionRightArrow.color = m_focusedColor;
            m_optionValue.color = m_focusedColor;
            m_optionLabel.color = m_focusedColor;
            

        }

        protected override void OnLostFocus()
        {
            m_optionLeftArrow.gameObject.SetActive(false);
            m_optionRightArrow.gameObject.SetActive(false);
            m_selectButtonLabel.SetActive(false);
            
            m_optionLeftArrow.color = m_unfocusedColor;
            m_optionRightArrow.color = m_unfocusedColor;
            m_optionValue.color = m_unfocusedColor;
            m_optionLabel.color = m_unfocusedColor;
        }

        public override void Refresh()
        {
            base.Refresh();
            UpdateSelectedDisplayMode();
        }
        #endregion

        /// <summary>
        /// Entry points for UI buttons that pass an empty event data; the handlers never read it.
        /// </summary>
        public void SelectNextDisplayModeWithButton()
        {
            SelectNextDisplayMode(new Rewired.InputActionEventData());
        }
        public void SelectPreviousDisplayModeWithButton()
        {
            SelectPreviousDisplayMode(new Rewired.InputActionEventData());
        }

        /// <summary>
        /// This method cycles forward between the available screen modes.
        /// </summary>
        /// <param name="eventData"></param>
        private void SelectNextDisplayMode(Rewired.InputActionEventData eventData)
        {
            if (!IsFocused) return;
            
            // Wraps past 3 back to 0 and skips 2, which is Unity's MaximizedWindow. From 1 the
            // index goes to 2 and then on to 3. From 3 it goes to 4 and wraps to 0.
            m_selectedDisplayIndex++;
            if (m_selectedDisplayIndex > 3)
            {
                m_selectedDisplayIndex = 0;
            }

            if (m_selectedDisplayIndex == 2)
            {
                m_selectedDisplayIndex++;
            }
            UpdateSelectedDisplayMode();
            
        }
        
        /// <summary>
        /// Cycles backwards between the available screen modes.
        /// </summary>
        /// <param name="eventData"></param>
        private void SelectPreviousDisplayMode(Rewired.InputActionEventData eventData)
        {
            if(!IsFocused) return;
            
            // Mirror of the forward step. From 0 it goes to -1 and wraps to 3. From 3 it goes to 2
            // and is moved on to 1.
            m_selectedDisplayIndex--;
            if (m_selectedDisplayIndex < 0)
            {
                m_selectedDisplayIndex = 3;
            }

            if (m_selectedDisplayIndex == 2)
            {
                m_selectedDisplayIndex--;
            }
            UpdateSelectedDisplayMode();
        }
        private void ConfirmSelectedDisplayMode(Rewired.InputActionEventData eventData)
        {
            if (IsFocused)
                ApplySelectedDisplayMode();
        }

        private void SetInitialDisplayMode()
        {
            // GetHashCode of an enum value gives its underlying integer, so ExclusiveFullScreen is
            // 0 and Windowed is 3. If the game already runs maximized, both indices start at 2.
            m_currentDisplayIndex = Screen.fullScreenMode.GetHashCode();
            m_selectedDisplayIndex = m_currentDisplayIndex;
            UpdateSelectedDisplayMode();
        }

        private void UpdateSelectedDisplayMode()
        { 
            // Indices 0, 1 and 3 are looked up in the language container with keys ending in the
            // index. Index 2 can only appear when it was the starting mode, and it gets fixed
            // text.
            if (m_selectedDisplayIndex != 2)
            {
                m_optionValue.text = m_multilanguageStringsContainer.GetString("ID_OPCION_DISPLAY_" + m_selectedDisplayIndex);
            }
            else
            {
                m_optionValue.text = "Maximized Window (Prohibido)";
            }
            
            m_selectButtonLabel.SetActive(m_currentDisplayIndex != m_selectedDisplayIndex);
        }
        private void ApplySelectedDisplayMode()
        {
            // Confirming the mode already in effect does nothing, so neither the persistent
            // setting nor the screen is touched.
            if (m_currentDisplayIndex == m_selectedDisplayIndex)
            {
                return;
                
            }
            
            m_currentDisplayIndex = m_selectedDisplayIndex;
            // Stored as the raw index; the cast below turns the same number back into a
            // FullScreenMode.
            PersistentDataManager.Instance.m_persistentData.m_pcSettings.m_currentFullScreenMode = m_currentDisplayIndex;
            Screen.fullScreenMode = (FullScreenMode) m_currentDisplayIndex;
                
            m_selectButtonLabel.SetActive(false);

        }

        
    }
}
