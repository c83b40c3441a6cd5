/*
 * Hides the time-up text and splash images on Awake. TimeUpSequence fades the text in and pops
 * each splash with its own random timing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class TimeUpUI : MonoBehaviour
    {
        public Text    m_timeUpText;
        public Image[] m_splashSprites;

        private const float ScaleDuration = 0.1f;

        private void Awake()
        {
            InitializeTimeUpUI();
        }

        private void InitializeTimeUpUI()
        {
            m_timeUpText.DOFade(0f, 0f);
            foreach(Image sprite in m_splashSprites)
                sprite.DOFade(0f, 0f);
        }

        public void TimeUpSequence()
        {
            m_timeUpText.DOFade(1f, 0.2f);
            m_timeUpText.rectTransform
                .DOScale(Vector3.one * 1.05f, ScaleDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .Pause();

            foreach(Image sprite in m_splashSprites)
            {
                // Durations fall between 0.05 and 0.1 s, and delays between 0.01 and 1 s, so the
                // splashes pop at staggered moments.
                float duration = Random.Range(0.05f, ScaleDuration);
                float delay    = Random.Range(0.01f, 1f);

                Sequence splashSequence = DOTween.Sequence();
                // Punches by the sprite's own scale with one vibration and elasticity 0.5, while
                // the fade-in runs alongside it.
                splashSequence.Insert(0f,
                    sprite.rectTransform
                        .DOPunchScale(sprite.rectTransform.localScale, duration, 1, 0.5f));

                splashSequence.Insert(0f, sprite.DOFade(1f, duration));
                splashSequence.SetDelay(delay);
            }
        }
    }
}
