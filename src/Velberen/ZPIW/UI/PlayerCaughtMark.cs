/*
 * Animates a screen-space mark shown over a caught player, using DOTween tweens that are built
 * once and reused. InitializeCaughtMark builds three: a rotate-in sequence that chains into an
 * endless yo-yo float tween, and a fade/rotate/shrink-out sequence that ends in EndOfAnimation. It
 * then rewinds all three and deactivates the object. ShowMark positions the mark and restarts the
 * rotate-in, and StopMark switches to the fade-out. Pause and Resume record which of the three
 * tweens were running, so that only those resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Image))]
    public class PlayerCaughtMark : MonoBehaviour
    {
        public bool m_debug;

        public FloatReference m_visibleTime;

        public FloatReference m_fadeInDuration;
        public FloatReference m_fadeOutDuration;

        /// <summary>
        /// Set by ShowMark and cleared only when the fade-out completes, so it stays true while
        /// StopMark's fade is still running.
        /// </summary>
        [HideInInspector]
        public bool m_isVisible;
        bool m_wasFadingInBeforePause;
        bool m_wasFadingOutBeforePause;
        bool m_wasFloatTweenBeforePause;

        Sequence m_fadeIn,m_fadeOut;
        Tweener m_floatTween;

        RectTransform m_rectTransform;
        Image m_caughtMark;

        public void InitializeCaughtMark()
        {
            m_rectTransform = GetComponent<RectTransform>();
            // GetComponentInChildren also searches this object itself, so it can return the Image
            // required on this same object rather than a child's.
            m_caughtMark = GetComponentInChildren<Image>();
            
            Vector3 scale = m_caughtMark.transform.localScale;
           
            float y = this.transform.localPosition.y;

            // A zero-duration fade hides the mark before any animation starts.
            m_caughtMark.DOFade(0, 0);

            m_fadeIn = DOTween.Sequence();
            // Rotates the whole mark to 89 degrees around Z, with an elastic overshoot, over
            // m_fadeInDuration.
            m_fadeIn.Prepend(this.transform.DOLocalRotate(Vector3.forward * 89, m_fadeInDuration.Value).SetEase(Ease.OutElastic));
            // The float loop starts from OnComplete, so floating begins only after the rotate-in
            // ends. SetAutoKill(false) keeps the sequence alive so Restart and Rewind can reuse it
            // on every show.
            m_fadeIn.OnComplete(PlayFloatAnimation).SetAutoKill(false);

            // Moves the anchored Y to 250 and back forever (-1 loops). Each leg lasts a sixth of
            // m_visibleTime: for example, a visible time of 3 gives 0.5 s per leg.
            m_floatTween = m_rectTransform.DOAnchorPosY(250, m_visibleTime.Value / 6).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false);

            m_fadeOut = DOTween.Sequence();
            // Prepend followed by two Joins makes the fade, the rotation to zero and the scale to
            // zero run in parallel over the same m_fadeOutDuration.
            m_fadeOut.Prepend(m_caughtMark.DOFade(0, m_fadeOutDuration.Value).SetEase(Ease.InOutBack));
            m_fadeOut.Join(m_caughtMark.transform.DOLocalRotate(Vector3.zero, m_fadeOutDuration.Value).SetEase(Ease.InOutBack));
            m_fadeOut.Join(m_caughtMark.transform.DOScale(Vector3.zero, m_fadeOutDuration.Value).SetEase(Ease.InOutBack));
            m_fadeOut.OnComplete(EndOfAnimation).SetAutoKill(false);

            // DOTween starts new tweens playing by default, so all three are rewound to their
            // starting state here.
            m_fadeIn.Rewind();
            m_floatTween.Rewind();
            m_fadeOut.Rewind();

            this.gameObject.SetActive(false);

            if (m_debug)
                Debug.Log("Inicializada marca " + this.name);
        }

        public void ShowMark(Vector3 playerPosition)
        {
            Debug.Log("Se muestra marca de agarre");
            this.gameObject.SetActive(true);

            // Only the player's screen X is used; the mark keeps its current Y height.
            var screenPosition = Camera.main.WorldToScreenPoint(playerPosition);

            m_rectTransform.position = new Vector3(screenPosition.x, m_rectTransform.position.y, 0);

            // The scale, alpha and -125 degree rotation of the inner image are reset because the
            // previous fade-out left it at zero scale, zero alpha and zero rotation.
            m_caughtMark.transform.localScale = Vector3.one;
            m_caughtMark.DOFade(1, 0.15f);

            m_caughtMark.transform.localRotation = Quaternion.Euler(0, 0, -125);
            m_fadeIn.Restart();
            m_isVisible = true;
        }

        public void StopMark()
        {
            // The float tween loops forever, so it must be paused explicitly before the fade-out
            // takes over.
            m_fadeIn.Pause();
            m_floatTween.Pause();
            m_fadeOut.Restart();
        }

        /// <summary>
        /// Each flag records whether its tween was playing at pause time, so Resume plays only
        /// those tweens and leaves idle ones untouched.
        /// </summary>
        public void Pause()
        {
            if (m_fadeIn.IsPlaying())
            {
                m_fadeIn.Pause();
                m_wasFadingInBeforePause = true;
            }
            else
            {
                m_wasFadingInBeforePause = false;
            }

            if (m_floatTween.IsPlaying())
            {
                m_floatTween.Pause();
                m_wasFloatTweenBeforePause = true;
            }
            else
            {
                m_wasFloatTweenBeforePause = false;
            }

            if (m_fadeOut.IsPlaying())
            {
                m_fadeOut.Pause();
                m_wasFadingOutBeforePause = true;
            }
            else
            {
                m_wasFadingOutBeforePause = false;
            }
        }

        public void Resume()
        {
            if (m_wasFadingInBeforePause)
            {
                m_fadeIn.Play();
            }

            if (m_wasFloatTweenBeforePause)
            {
                m_floatTween.Play();
            }

            if (m_wasFadingOutBeforePause)
            {
                m_fadeOut.Play();
            }
        }

        void PlayFloatAnimation()
        {
            m_floatTween.Restart();
        }

        void EndOfAnimation()
        {
            Debug.Log("Se completa el fadeout de " + this.name);
            m_isVisible = false;

            // Rewinding returns every tween to its start for the next ShowMark. The colour is then
            // set to white with zero alpha so the still-active object shows nothing.
            m_fadeIn.Rewind();
            m_floatTween.Rewind();
            m_fadeOut.Rewind();

            m_caughtMark.color = new Color(1, 1, 1, 0);
        }

        IEnumerator FloatAnimation()
        {
            while (m_isVisible)
            {
                yield return null;
            }
        }

    }
}
