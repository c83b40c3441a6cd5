/*
 * Animates a loading label by adding a growing prefix of m_additiveText to the label's starting
 * text, repeating forever. It also gives callers a fade-out tween they can wait on or chain.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class LoadingText : MonoBehaviour
    {
        public string m_additiveText = "......";
        public float m_tweenDuration = 5f;
        public float m_fadeDuration = 1f;

        private Text m_text;
        private string m_originalText;
        private Tween m_tween;
        
        private void Start()
        {
            m_text = GetComponent<Text>();
            m_originalText = m_text.text;

            float _time = 0f;
            // A local _time is tweened linearly from 0 to m_tweenDuration over m_tweenDuration
            // seconds and loops forever (-1). Within each cycle, _time therefore equals the
            // seconds elapsed.
            m_tween = DOTween.To(() => _time, x => _time = x, m_tweenDuration, m_tweenDuration).SetEase(Ease.Linear)
                .SetLoops(-1);
            
            m_tween.onUpdate = () =>
            {
                // The number of suffix characters is truncated from _time * length / duration.
                // With "......" and 5 s, t = 2.5 shows 3 dots and t = 5 shows all 6, so the index
                // never passes the string length.
                m_text.text = m_originalText + m_additiveText.Substring(0, (int)(_time * m_additiveText.Length / m_tweenDuration));
            };
        }

        public Tween Fade()
        {
            // The tween is returned so the caller can wait on it. The dot loop keeps running
            // during the fade.
            return m_text.DOFade(0f, m_fadeDuration);
        }

        private void OnDestroy()
        {
            // Kill(true) completes the looping tween before killing it, so it stops updating a
            // Text that is being destroyed.
            m_tween.Kill(true);
        }
    }
}
