/*
 * Shows the current score multiplier as "x" followed by the IntVariable's value. The first change
 * after Start, or after AnimateExit, slides and fades the text in. Later changes flash it white
 * and pulse its scale. AnimateExit slides the text left and fades it out, then deactivates it, and
 * m_isFirstTime is the state that chooses between entry and pulse. Pause and Resume record which
 * of the five stored tweens were playing and restart only those.
 */
using DG.Tweening;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class PlayerScoreMultiplierUI : MonoBehaviour
    {
        /// <summary>
        /// Peak scale of the pulse played on each change after the first.
        /// </summary>
        public float m_textTweenScale = 2.5f;
        /// <summary>
        /// Local x that the entry slide ends at. The exit slide ends at m_textTweenExitPositionX.
        /// </summary>
        public float m_textTweenEntryPositionX = 36.665f;
        public float m_textTweenExitPositionX = -203f;
        
        [SerializeField] private Text m_scoreMultiplierText;
        [SerializeField] private IntVariable m_currentScoreMultiplier;

        private Color m_originalColor;
        /// <summary>
        /// Each flag records whether its tween was playing at the most recent Pause. A flag keeps
        /// its old value if its tween was inactive then.
        /// </summary>
        private bool m_colorPlayingBeforePause = false;
        private bool m_scalePlayingBeforePause = false;
        private bool m_fadePlayingBeforePause = false;
        private bool m_entryPlayingBeforePause = false;
        private bool m_exitPlayingBeforePause = false;
        private Tween m_colorTween;
        private Tween m_scaleTween;
        private Tween m_fadeTween;
        private Tween m_entryTween;
        private Tween m_exitTween;
        /// <summary>
        /// Stays true until the entry animation plays. AnimateExit sets it again, so the next
        /// change slides in instead of pulsing.
        /// </summary>
        private bool m_isFirstTime = true;
        
        private void Start()
        {
            m_originalColor = m_scoreMultiplierText.color;
            
            // The text stays hidden until the first multiplier change activates it.
            m_scoreMultiplierText.gameObject.SetActive(false);
        }

        public void ChangeScoreMultiplier()
        {
            // The text is updated before the animation starts. A value of 3 shows "x3".
            m_scoreMultiplierText.text = "x" + m_currentScoreMultiplier.Value;
            AnimateChange();
        }
        
        #region Tweening
        
        private void AnimateEntry()
        {
            m_scoreMultiplierText.gameObject.SetActive(true);
            
            AnimateFade(0f, 1f);
            
            // The start point is relative: 100 units left of wherever the text is now. After an
            // exit ending at -203, the slide starts from -303 and springs elastically to the entry
            // x.
            m_scoreMultiplierText.transform.localPosition -= Vector3.right * 100f;

            m_entryTween.Kill();
            m_entryTween = m_scoreMultiplierText.transform.DOLocalMoveX(m_textTweenEntryPositionX, 0.3f).SetEase(Ease.OutElastic);
        }

        public void AnimateExit()
        {
            // The fade waits 0.15 s, then runs 0.15 s, so it ends with the 0.3 s slide. Only then
            // is the text deactivated.
            AnimateFade(1f, 0f, 0.15f, true);
            
            m_exitTween.Kill();
            m_exitTween = m_scoreMultiplierText.transform.DOLocalMoveX(m_textTweenExitPositionX, 0.3f).SetEase(Ease.InBack);

            m_isFirstTime = true;
        }
        
        private void AnimateFade(float startValue, float targetValue, float delay = 0f, bool deactivateOnFinish = false)
        {
            // Alpha is set to the start value at once, so the fade always begins from that value
            // whatever the current alpha is.
            var startColor = m_scoreMultiplierText.color;
            startColor.a = startValue;

            m_scoreMultiplierText.color = startColor;
            
            m_fadeTween.Kill();
            m_fadeTween = m_scoreMultiplierText.DOFade(targetValue, 0.15f).SetDelay(delay);
            if (deactivateOnFinish)
            {
                m_fadeTween.onComplete = () =>
                {
                    m_scoreMultiplierText.gameObject.SetActive(false);
                };
            }
            else
            {
                // Cleared so that a fade-in started after a fade-out never deactivates the text.
                m_fadeTween.onComplete = null;
            }
        }
        
        public void AnimateChange()
        {
            if (m_isFirstTime)
            {
                AnimateEntry();
                m_isFirstTime = false;
            }
            else
            {
                m_colorTween.Kill();
                m_scaleTween.Kill();

                // White for 0.15 s, then back to the original colour for 0.15 s. The return tween
                // is created in onComplete and is not kept in a field, so Pause and Kill reach
                // only the first half.
                m_colorTween = m_scoreMultiplierText.DOColor(Color.white, 0.15f);
                m_colorTween.onComplete = () => { m_scoreMultiplierText.DOColor(m_originalColor, 0.15f); };

                // The scale grows to m_textTweenScale (2.5 by default) in 0.15 s, then returns to
                // 1 with an elastic ease. The return tween is also not stored.
                m_scaleTween = m_scoreMultiplierText.transform.DOScale(Vector3.one * m_textTweenScale, 0.15f);
                m_scaleTween.onComplete = () =>
                {
                    m_scoreMultiplierText.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutElastic);
                };
            }
        }
        
        #endregion
        
        public void Pause()
        {
            // The null check covers tweens that were never created before their first animation.
            // IsActive is false once a tween has been killed or has completed.
            if (m_colorTween != null && m_colorTween.IsActive())
            {
                if (m_colorTween.IsPlaying())
                {
                    m_colorTween.Pause();
                    m_colorPlayingBeforePause = true;
                }
                else
                {
                    m_colorPlayingBeforePause = false;
                }
            }
            
            if (m_scaleTween != null && m_scaleTween.IsActive())
            {
                if (m_scaleTween.IsPlaying())
                {
                    m_scaleTween.Pause();
                    m_scalePlayingBeforePause = true;
                }
                else
                {
                    m_scalePlayingBeforePause = false;
                }
            }
            
            if (m_fadeTween != null && m_fadeTween.IsActive())
            {
                if (m_fadeTween.IsPlaying())
                {
                    m_fadeTween.Pause();
                    m_fadePlayingBeforePause = true;
                }
                else
                {
                    m_fadePlayingBeforePause = false;
                }
            }
            
            if (m_entryTween != null && m_entryTween.IsActive())
            {
                if (m_entryTween.IsPlaying())
                {
                    m_entryTween.Pause();
                    m_entryPlayingBeforePause = true;
                }
                else
                {
                    m_entryPlayingBeforePause = false;
                }
            }
            
            if (m_exitTween != null && m_exitTween.IsActive())
            {
                if (m_exitTween.IsPlaying())
                {
                    m_exitTween.Pause();
                    m_exitPlayingBeforePause = true;
                }
                else
                {
                    m_exitPlayingBeforePause = false;
                }
            }
        }
        
        public void Resume()
        {
            // No null check is made because a true flag means the tween existed at Pause. IsActive
            // skips tweens that finished or were killed since then.
            if (m_colorPlayingBeforePause && m_colorTween.IsActive())
            {
                m_colorTween.Play();
            }
            
            if (m_scalePlayingBeforePause && m_scaleTween.IsActive())
            {
                m_scaleTween.Play();
            }
            
            if (m_fadePlayingBeforePause && m_fadeTween.IsActive())
            {
                m_fadeTween.Play();
            }
            
            if (m_entryPlayingBeforePause && m_entryTween.IsActive())
            {
                m_entryTween.Play();
            }
            
            if (m_exitPlayingBeforePause && m_exitTween.IsActive())
            {
                m_exitTween.Play();
            }
        }
    }
}
