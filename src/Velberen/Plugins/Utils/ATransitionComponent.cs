/*
 * Base class for tweened transitions. Animate calls Initialize and then waits m_previousDelayTime
 * seconds before calling the subclass's DoAnimate, or calls DoAnimate at once when the delay is
 * zero or less.
 */
using DG.Tweening;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public abstract class ATransitionComponent : ScriptableObject
    {
        public float m_previousDelayTime;
        public float m_durationTime;

        protected virtual void Initialize(Transform target, TransitionAction callWhenFinished) { }

        public void Animate(Transform target, TransitionAction callWhenFinished) {

            Initialize(target, callWhenFinished);

            if (m_previousDelayTime > 0)
            {
                float temp = 0;

                // Tweening a throwaway float from 0 to the delay value over that many seconds acts
                // only as a timer, and its onComplete starts the real animation.
                DOTween.To(() => temp, x => temp = x, m_previousDelayTime, m_previousDelayTime).onComplete =
                     delegate
                     {
                         DoAnimate(target, callWhenFinished);
                     };
            }
            else
            {
                DoAnimate(target, callWhenFinished);                
            }
        }

        protected abstract void DoAnimate(Transform target, TransitionAction callWhenFinished);

    }
}
