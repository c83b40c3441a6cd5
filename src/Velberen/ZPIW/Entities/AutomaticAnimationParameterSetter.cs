/*
 * Animator state behaviour that writes one shared value to sets of animator parameters when its
 * state is entered, exited, or both, each chosen by its own flag. Every listed bool parameter is
 * set to m_parameterState, and every listed trigger is fired when that value is true or cleared
 * when it is false. Both callbacks run the same loops, so enabling both flags applies the same
 * values on entry and again on exit.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class AutomaticAnimationParameterSetter : StateMachineBehaviour
    {
        public bool m_setAtStateEnter;
        public bool m_setAtStateExit;
        /// <summary>
        /// The single value used for both lists: the bool to store, and for triggers true means
        /// SetTrigger while false means ResetTrigger.
        /// </summary>
        public bool m_parameterState;
        /// <summary>
        /// Both arrays are looped over with no null check whenever their callback flag is on, so
        /// they need to be assigned; an empty array just skips its loop.
        /// </summary>
        public string[] m_boolParameters;
        public string[] m_triggerParameters;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_setAtStateEnter)
            {
                for (var i = 0; i < m_boolParameters.Length; i++)
                {
                    animator.SetBool(m_boolParameters[i], m_parameterState);
                }
                for (var i = 0; i < m_triggerParameters.Length; i++)
                {
                    if(m_parameterState)
                    {
                        animator.SetTrigger(m_triggerParameters[i]);
                    }
                    else
                    {
                        animator.ResetTrigger(m_triggerParameters[i]);
                    }
                }
            } 
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_setAtStateExit)
            {
                for (var i = 0; i < m_boolParameters.Length; i++)
                {
                    animator.SetBool(m_boolParameters[i], m_parameterState);
                }
                for (var i = 0; i < m_triggerParameters.Length; i++)
                {
                    if (m_parameterState)
                    {
                        animator.SetTrigger(m_triggerParameters[i]);
                    }
                    else
                    {
                        animator.ResetTrigger(m_triggerParameters[i]);
                    }
                }
            }
        }
    }
}
