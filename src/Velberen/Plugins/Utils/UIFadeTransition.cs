/*
 * Fade transition asset that animates the target's CanvasGroup with DOTween over m_durationTime.
 * FadeIn starts at alpha 0 and rises to 1, FadeOut goes from the current alpha to 0, and the
 * finish callback runs when the tween completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "UISystem/Transitions/Fade")]
    public class UIFadeTransition: ATransitionComponent
    {
        public enum UIFadeType
        {
            FadeIn,
            FadeOut,
        }
        
        public UIFadeType m_type;

        /// <summary>
        /// Sets FadeIn targets to alpha 0 ahead of the animation; the target needs a CanvasGroup.
        /// </summary>
        protected override void Initialize(Transform target, TransitionAction callWhenFinished)
        {
            CanvasGroup canvasGroup = target.GetComponent<CanvasGroup>();

            if (m_type == UIFadeType.FadeIn) canvasGroup.alpha = 0.0f;
        }
        
        protected override void DoAnimate(Transform target, TransitionAction callWhenFinished)
        {
            CanvasGroup canvasGroup = target.GetComponent<CanvasGroup>();

            float to = 0.0f;
            
            if (m_type == UIFadeType.FadeIn)
            {
                canvasGroup.alpha = 0.0f;
                to = 1.0f;
            }
            
            canvasGroup.DOFade(to, m_durationTime).onComplete = delegate { callWhenFinished(); };
        }
    }
}
