/*
 * Raises GameEvent assets when the Animator enters or leaves a whole sub-state machine, rather
 * than one state inside it.
 */
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;

namespace PelvaNix
{
    public class AnimatorStateMachineEvent : StateMachineBehaviour
    {
        public List<GameEvent> m_enterEvents;
        public List<GameEvent> m_exitEvents;

        public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            // The events fire in list order. Both lists must be non-null for this Count check to
            // work.
            if(m_enterEvents.Count > 0)
            {
                foreach(GameEvent enterEvent in m_enterEvents)
                    enterEvent.Raise();
            }
        }

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            if(m_exitEvents.Count > 0)
            {
                foreach(GameEvent exitEvent in m_exitEvents)
                    exitEvent.Raise();
            }
        }
    }
}
