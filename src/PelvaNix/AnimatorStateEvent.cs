/*
 * Raises the configured GameEvent assets when the Animator enters or leaves the single state this
 * behaviour is attached to, so animation states can drive game events.
 */
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;

namespace PelvaNix
{
    public class AnimatorStateEvent : StateMachineBehaviour
    {
        public List<GameEvent> m_enterEvents;
        public List<GameEvent> m_exitEvents;

        public override void OnStateEnter(Animator animator,
                                          AnimatorStateInfo animatorStateInfo,
                                          int layerIndex)
        {
            // Events are raised in list order. An empty list raises nothing, but both lists must
            // be assigned, because reading Count on a null list throws.
            if(m_enterEvents.Count > 0)
            {
                foreach(GameEvent enterEvent in m_enterEvents)
                    enterEvent.Raise();
            }
        }

        public override void OnStateExit(Animator animator,
                                         AnimatorStateInfo animatorStateInfo,
                                         int layerIndex)
        {
            if(m_exitEvents.Count > 0)
            {
                foreach(GameEvent exitEvent in m_exitEvents)
                    exitEvent.Raise();
            }
        }
    }
}
