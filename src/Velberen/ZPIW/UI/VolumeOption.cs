/*
 * Volume option bound to one AudioMixerGroup, whose exposed mixer parameter shares the group's
 * name. At start, the value is read back from the mixer in decibels and turned into a 0–1 fraction
 * between m_minVolume and m_maxVolume. Each change maps the fraction back to decibels, writes it
 * to both the mixer and m_volumeValue, and refreshes the 0–10 text and the arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Velberen.Plugins.Utils;
using PelvaNix;
using Rewired;
using PelvaNix.VibrationManager;

namespace Velberen.ZPIW.UI
{
    public class VolumeOption : SimpleValueOption
    {
        [SerializeField]
        private AudioMixerGroup m_audioGroup;
        [SerializeField]
        private FloatVariable m_volumeValue;

        public float m_minVolume = -50;
        public float m_maxVolume;

        [SerializeField]
        private Text m_currentValueText;

        [SerializeField]
        private GameObject m_leftArrow, m_rightArrow;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            //Función de inicialización de la opción. Override de SimpleValueOption.
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            InitializeCurrentValue();
            RefreshCurrentValueText();

            if (IsFocused)
            {
                ActivateArrowsProperly();
            }
        }

        private void InitializeCurrentValue()
        {
            float currentDBs = 0f;
            m_audioGroup.audioMixer.GetFloat(m_audioGroup.name, out currentDBs);
            
            float numberOfSteps = m_maxVolume - m_minVolume;
            float multiplier = 1;

            // Converts decibels to a fraction. With min -50, max 0 and a reading of -20 dB, the
            // result is (-20 + 50) / 50 = 0.6. Readings outside the range clamp to 0 or 1, so the
            // -80 written for zero reads back as 0.
            m_currentValue = Mathf.Clamp01((currentDBs - m_minVolume) * multiplier / numberOfSteps);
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

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            float newValue = 0;

            // A fraction of exactly 0 writes -80 dB, the mixer's lowest level, instead of
            // m_minVolume. Any other fraction maps linearly: for example, 0.5 with a range of -50
            // to 0 gives -25.
            if (CurrentValue01 > 0)
            {
                newValue = MathUtils.Map(CurrentValue01, 0, 1, m_minVolume, m_maxVolume);
            }
            else
            {
                newValue = -80;
            }

            m_volumeValue.Value = newValue;
            m_audioGroup.audioMixer.SetFloat(m_audioGroup.name, newValue);
            RefreshCurrentValueText();
            ActivateArrowsProperly();
        }

        private void RefreshCurrentValueText()
        {
            // Shows the fraction in tenths, rounded: 0.63 shows 6.
            m_currentValueText.text = Mathf.RoundToInt(CurrentValue01 * 10).ToString();
        }

        private void ActivateArrowsProperly()
        {
            // The arrows compare the raw CurrentValue with the base class's m_minValue and
            // m_maxValue, so each arrow hides at its end of the range.
            if(CurrentValue > m_minValue)
            {
                m_leftArrow.SetActive(true);
            }
            else
            {
                m_leftArrow.SetActive(false);
            }

            if(CurrentValue < m_maxValue)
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
