/*
 * Shows a FloatVariable of seconds as "MM:SS" whenever UpdateTimer is called, starting at "00:00".
 * One frame after Awake, it hides its parent object if the current level data is flagged as a boss
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;
using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class TimerCounterUI : MonoBehaviour
    {
        public FloatVariable m_currentTimer;
        
        private Text m_timerUiText;
        
        private void Awake()
        {
            m_timerUiText = GetComponent<Text>();
            m_timerUiText.text = "00:00";
            StartCoroutine(CheckIfBossLevel());
        }

        private IEnumerator CheckIfBossLevel()
        {
            // The boss-level check runs one frame after Awake, not during it.
            yield return null;
            if (LevelManager.Instance.m_levelData.m_nivelDeJefe)
            {
                transform.parent.gameObject.SetActive(false);
            }
        }

        public void UpdateTimer()
        {
            // Zero or negative time shows "00:00".
            if (m_currentTimer.Value <= 0)
            {
                m_timerUiText.text = "00:00";
            }
            else
            {
                // Example: 125.7 s gives "02" for minutes, and 5.7 formats as "06". Clamping to 59
                // keeps 59.7 from rounding to "60".
                string minutes = Mathf.Floor(m_currentTimer.Value / 60).ToString("00");
                string seconds = (Mathf.Clamp((m_currentTimer.Value % 60), 0, 59).ToString("00"));
                m_timerUiText.text = minutes + ":" + seconds;
            }
        }
    }
}
