/*
 * Shows a clean-up percentage from a FloatVariable in the Text on the same object. Each call to
 * SetCleanUpPercentage plays a bounce-scale on the text and a blinking flash image. One frame
 * after Awake, the parent object is switched off on boss levels. Pause and Resume halt both tweens
 * and later restart only the ones that were playing when paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using DG.Tweening;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class CleanUpUI : MonoBehaviour
    {
        public FloatVariable m_currentCleanUpPercentage;
        public Vector2 m_percentageAnimationScale;

        [SerializeField]
        private Image m_cleanedUpFlash;

        #region Private Fields
        private bool m_textTweenedBeforePause, m_iconTweenedBeforePause;
        private Tween m_cleanedUpIconTween, m_textTween;

        Text m_text; 
        #endregion


        #region Unity methods

        private void Awake()
        {
            m_text = GetComponent<Text>();
            m_text.text = "0%";
            // The coroutine yields one frame, so LevelManager.Instance and its level data are read
            // after Awake, not during it.
            StartCoroutine(CheckIfBossLevel());
        }
        #endregion

        private IEnumerator CheckIfBossLevel()
        {
            yield return null;
            if (LevelManager.Instance.m_levelData.m_nivelDeJefe)
            {
                // Disabling the parent also deactivates this object.
                this.transform.parent.gameObject.SetActive(false);
            }
        }

        #region Public methods
        public void SetCleanUpPercentage()
        {
            m_text.text = m_currentCleanUpPercentage.Value + "%";
            Animate();
        }

        private void Animate()
        {
            // Both earlier tweens are killed without being completed, so a second call restarts
            // from the scale set on the next line instead of stacking animations.
            m_textTween.Kill(false);
            m_cleanedUpIconTween.Kill(false);
            m_text.transform.localScale = m_percentageAnimationScale;
            m_textTween = m_text.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce);
            m_cleanedUpFlash.gameObject.SetActive(true);
            // Six yoyo loops of 0.1 s make three fade-out-and-back blinks over 0.6 s. On
            // completion the colour is reset to white and the flash is hidden.
            m_cleanedUpIconTween = m_cleanedUpFlash.DOFade(0, 0.1f).SetLoops(6, LoopType.Yoyo);
            m_cleanedUpIconTween.onComplete = () =>
            {
                m_cleanedUpFlash.color = Color.white;
                m_cleanedUpFlash.gameObject.SetActive(false);
                
            };
        }

        /// <summary>
        /// For each tween, records whether it was playing and pauses it. A tween that is null or no
        /// longer active keeps its previous flag.
        /// </summary>
        public void Pause()
        {
            if(m_textTween != null && m_textTween.IsActive())
            {
                if (m_textTween.IsPlaying())
                {
                    m_textTweenedBeforePause = true;
                    m_textTween.Pause();
                }
                else
                {
                    m_textTweenedBeforePause = false;
                }
            }
           
            if (m_cleanedUpIconTween!=null && m_cleanedUpIconTween.IsActive())
            {
                if (m_cleanedUpIconTween.IsPlaying())
                {
                    m_iconTweenedBeforePause = true;
                    m_cleanedUpIconTween.Pause();
                }
                else
                {
                    m_iconTweenedBeforePause = false;
                }
            }
            
        }

        /// <summary>
        /// Plays only the tweens that were flagged as playing at the last Pause and are still
        /// active.
        /// </summary>
        public void Resume()
        {
            if (m_textTweenedBeforePause && m_textTween.IsActive())
            {
                m_textTween.Play();
            }
            
            if (m_iconTweenedBeforePause && m_cleanedUpIconTween.IsActive())
            {
                m_cleanedUpIconTween.Play();
            }
        }
        #endregion
    }
}
