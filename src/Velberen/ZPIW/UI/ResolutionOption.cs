/*
 * Lets the player cycle through the display resolutions Unity reports and apply one after
 * confirming it. Two indexes into the same array are kept: m_currentResolutionIndex for the
 * resolution in use and m_selectedResolutionIndex for the one on display, and the select button
 * label is shown only while they differ. Left and Right wrap the selected index. Confirm or
 * selection switches the screen to it at once and opens ConfirmResolutionDialog.
 * ApplySelectedResolution makes the selection current and saves it to the persistent PC settings,
 * while SetScreenWithInitialResolution switches the screen back to the current one.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Sirenix.OdinInspector;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.UI
{
    public class ResolutionOption : AUIOption
    {
        [TitleAttribute("Resolution Option Parameters")]
        public GameObject m_selectButtonLabel;
        public ConfirmResolutionDialog m_confirmResolutionDialog;
        [HideInInspector]
        public bool m_askingForResolutionConfirmation;
        /// <summary>
        /// Filled from Screen.resolutions in Initialize; every index in this class points into this
        /// array.
        /// </summary>
        Resolution[] m_availableResolutions;
        [HideInInspector]
        public int m_selectedResolutionIndex;
        /// <summary>
        /// Index of the resolution treated as in use; it stays at 0 when no entry matches
        /// Screen.currentResolution.
        /// </summary>
        int m_currentResolutionIndex;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            // Read before the two calls below, because both index into it.
            m_availableResolutions = Screen.resolutions;
            InitializeResolutionIndex();
            UpdateSelectedResolution();
        }

        public override void InitInput()
        {
            // Each player gets the same three handlers, so any player can drive this option;
            // DisableInput removes exactly these registrations.
            for(int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(SelectNextResolution, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Right");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(SelectPreviousResolution, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Left");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(ConfirmInput, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(SelectNextResolution, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Right");
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(SelectPreviousResolution, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Left");
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(ConfirmInput, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        protected override void OnFocus()
        {
            m_optionLeftArrow.gameObject.SetActive(true);
            m_optionRightArrow.gameObject.SetActive(true);

            // Same rule as UpdateSelectedResolution: the label only appears while the displayed
            // resolution differs from the one in use.
            if (m_currentResolutionIndex != m_selectedResolutionIndex)
                m_selectButtonLabel.SetActive(true);
            else
                m_selectButtonLabel.SetActive(false);

            if (m_changesArrowsColorAtFocus)
            {
                m_optionLeftArrow.color = m_focusedColor;
                m_optionRightArrow.color = m_focusedColor;
            }
            m_optionValue.color = m_focusedColor;
            m_optionLabel.color = m_focusedColor;
        }

        protected override void OnLostFocus()
        {
            m_optionLeftArrow.gameObject.SetActive(false);
            m_optionRightArrow.gameObject.SetActive(false);
            m_selectButtonLabel.SetActive(false);

            if (m_changesArrowsColorAtFocus)
            {
                m_optionLeftArrow.color = m_unfocusedColor;
                m_optionRightArrow.color = m_unfocusedColor;
            }
            m_optionValue.color = m_unfocusedColor;
            m_optionLabel.color = m_unfocusedColor;
        }

		protected override void DoSelect(int playerId = 0)
        {
            AskToApplySelectedResolution();
        }
        #region SetResolution
        public void SelectNextResolutionWithButton()
        {
            // Lets on-screen buttons reuse the input handler; an empty event is passed because the
            // handler only checks focus and never reads it.
            SelectNextResolution(new InputActionEventData());
        }

        public void SelectPreviousResolutionWithButton()
        {
            SelectPreviousResolution(new InputActionEventData());
        }
        void SelectNextResolution(InputActionEventData eventData)
        {
            if (!IsFocused)
                return;

            m_selectedResolutionIndex++;

            // Wraps to the first entry: with 5 resolutions, index 4 becomes 5 and then 0.
            if (m_selectedResolutionIndex >= m_availableResolutions.Length)
                m_selectedResolutionIndex = 0;

            UpdateSelectedResolution();
        }

        void SelectPreviousResolution(InputActionEventData eventData)
        {
            if (!IsFocused)
                return;

            m_selectedResolutionIndex--;

            // Wraps to the last entry: from 0 the index becomes -1 and then Length - 1, e.g. 4 for
            // 5 resolutions.
            if (m_selectedResolutionIndex <= -1)
                m_selectedResolutionIndex = m_availableResolutions.Length - 1;

            UpdateSelectedResolution();
        }

        void UpdateSelectedResolution()
        {
            Resolution selectedResolution = m_availableResolutions[m_selectedResolutionIndex];
            m_optionValue.text = selectedResolution.ToString();
            if (m_currentResolutionIndex == m_selectedResolutionIndex)
                m_selectButtonLabel.SetActive(false);
            else
                m_selectButtonLabel.SetActive(true);
        }

        /// <summary>
        /// Inicializa el índice mostrado en la opción a la resolución actual
        /// por medio de buscar coincidencia con los atributos de Screen.currentResolution
        /// </summary>
        void InitializeResolutionIndex()
        {
            // Compares only width and height, so the first entry with the current size wins
            // regardless of refresh rate. If nothing matches, both indexes keep their earlier
            // values (0 on first use).
            for(int i = 0; i < m_availableResolutions.Length; i++)
            {
                if (Screen.currentResolution.width == m_availableResolutions[i].width)
                {
                    if (Screen.currentResolution.height == m_availableResolutions[i].height)
                    {
                        m_currentResolutionIndex = i;
                        m_selectedResolutionIndex = i;
                        return;
                    }
                }
            }
        }

        void ConfirmInput(InputActionEventData eventData)
        {
            if (IsFocused)
            {
                AskToApplySelectedResolution();
            }
        }

        void AskToApplySelectedResolution()
        {
            // Nothing happens while a confirmation is pending or when the displayed resolution is
            // already the one in use.
            if (m_askingForResolutionConfirmation || m_currentResolutionIndex == m_selectedResolutionIndex) return;

            m_askingForResolutionConfirmation = true;
            // Unfocusing makes Left, Right and Confirm ignored while the dialog is open.
            IsFocused = false;
            // The screen switches before the dialog appears, so the new resolution is visible
            // while deciding; m_currentResolutionIndex stays unchanged until
            // ApplySelectedResolution.
            SetScreenWithSelectedResolution();
            print("Se abre ConfirmResolutionDialog con la resolucion de indice "+ m_selectedResolutionIndex);
            m_confirmResolutionDialog.Show();
        }
        #endregion
        private void SetScreenWithSelectedResolution()
        {
            Resolution selectedResolution = m_availableResolutions[m_selectedResolutionIndex];
            // Keeps the screen's present full-screen mode and changes only size and refresh rate.
            Screen.SetResolution(selectedResolution.width, selectedResolution.height, Screen.fullScreenMode, selectedResolution.refreshRate);
        }
        public void SetScreenWithInitialResolution()
        {
            // Reverts to the resolution still recorded as current, using the full-screen mode
            // saved in the persistent PC settings (cast from its stored value to FullScreenMode).
            Resolution selectedResolution = m_availableResolutions[m_currentResolutionIndex];
            Screen.SetResolution(selectedResolution.width, selectedResolution.height, (FullScreenMode)PersistentDataManager.Instance.m_persistentData.m_pcSettings.m_currentFullScreenMode, selectedResolution.refreshRate);
        }
        public void ApplySelectedResolution()
		{
            // From here on the applied resolution counts as current, so OnFocus and
            // UpdateSelectedResolution keep the label hidden until another one is picked.
            m_currentResolutionIndex = m_selectedResolutionIndex;
            // Saves the chosen array entry, so the stored values match the selected resolution
            // in every full-screen mode.
            PersistentDataManager.Instance.m_persistentData.m_pcSettings.m_currentResolutionWidth = m_availableResolutions[m_currentResolutionIndex].width;
            PersistentDataManager.Instance.m_persistentData.m_pcSettings.m_currentResolutionHeight = m_availableResolutions[m_currentResolutionIndex].height;
            PersistentDataManager.Instance.m_persistentData.m_pcSettings.m_currentResolutionRefreshRate = m_availableResolutions[m_currentResolutionIndex].refreshRate;
            m_selectButtonLabel.SetActive(false);
        }
        public Resolution GetSelectedResolution()
        {
            // This is the resolution on display, which may differ from the one in use.
            return m_availableResolutions[m_selectedResolutionIndex];
        }
    }
}
