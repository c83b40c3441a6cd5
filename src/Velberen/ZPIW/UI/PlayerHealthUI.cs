/*
 * Shows a player's health from an IntReference in a Text and briefly shakes the object whenever
 * the value drops. The shake is built once in Start, paused and kept alive with
 * SetAutoKill(false), so SetHealthValue can restart it on every drop.
 */
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using DG.Tweening;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class PlayerHealthUI : MonoBehaviour
    {
        public IntReference m_currentPlayerHealth;

        #region Private Fields
        public Text m_text;
        private Tween m_shakeEffect;
        private int m_lastHealth;
        #endregion

        #region Unity methods
        private void Start()
        {
            m_shakeEffect = transform.DOShakePosition(0.05f, 0.05f, 1, 50, false, true).Pause().SetAutoKill(false);
            SetHealthValue();
        }
        #endregion

        #region Public methods
        public void SetHealthValue()
        {
            // Negative values leave the text unchanged, but m_lastHealth is still updated below.
            if (m_currentPlayerHealth.Value > -1)
            {
                m_text.text = m_currentPlayerHealth.Value.ToString();
            }
            // m_lastHealth starts at 0, so the first call from Start never shakes.
            if(m_currentPlayerHealth.Value < m_lastHealth)
            {
                m_shakeEffect.Restart();
            }
            m_lastHealth = m_currentPlayerHealth.Value;
        }
        #endregion
    }
}
