/*
 * Menu option that edits a shared aiming-sensitivity FloatVariable through the base value option.
 * Each value change writes the new value to the variable, refreshes the shown number, and shows
 * the left or right arrow only where the value can still move. The arrows are hidden whenever the
 * option loses focus.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SensibilidadApuntadoOption : SimpleValueOption
    {
        [SerializeField] FloatVariable m_sensitivity;
        [SerializeField] Text m_currentValueText;
        [SerializeField] GameObject m_leftArrow;
        [SerializeField] GameObject m_rightArrow;

        #region AUIOption

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            RefreshCurrentValueText();
            // Arrows are set up at initialization only if the option already has focus; otherwise
            // OnFocus does it.
            if (IsFocused)
            {
                ActivateArrowsProperly();
            }
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            ActivateArrowsProperly();
        }

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            m_leftArrow.SetActive(false);
            m_rightArrow.SetActive(false);
        }

        #endregion

        #region SimpleValueOption

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            m_sensitivity.Value = CurrentValue;
            RefreshCurrentValueText();
            ActivateArrowsProperly();
        }

        #endregion

        private void RefreshCurrentValueText()
        {
            // Reads the stored sensitivity back into m_currentValue first, so the display follows
            // the variable. The shown number is CurrentValue01 times ten, rounded: 0.73 shows as
            // 7.
            m_currentValue = m_sensitivity.Value;
            m_currentValueText.text = Mathf.RoundToInt(CurrentValue01 * 10).ToString();
        }

        private void ActivateArrowsProperly()
        {
            // At the minimum the left arrow hides, and at the maximum the right one hides; in
            // between, both show.
            if (CurrentValue > m_minValue)
            {
                m_leftArrow.SetActive(true);
            }
            else
            {
                m_leftArrow.SetActive(false);
            }

            if (CurrentValue < m_maxValue)
            {
                m_rightArrow.SetActive(true);
            }
            else
            {
                m_rightArrow.SetActive(false);
            }
        }
    }
}
