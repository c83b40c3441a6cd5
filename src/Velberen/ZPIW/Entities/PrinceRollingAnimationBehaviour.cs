/*
 * Animator state behaviour that acts only once in its lifetime, guarded by m_alreadyRotated. With
 * m_atExit set, the first exit from its state snaps the animator's object to face 270 degrees
 * about Y. With m_atExit clear, the first entry only logs the current rotation and changes
 * nothing. After either path runs, later enters and exits do nothing.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class PrinceRollingAnimationBehaviour : StateMachineBehaviour
    {
        public bool m_atExit;

        bool m_alreadyRotated;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!m_atExit)
            {
                if (!m_alreadyRotated)
                {
                    m_alreadyRotated = true;
                    Debug.Log("<color=#8AFFAA>¡Se fuerza al principe a rotar cuando se sube a la columna!</color> " + animator.transform.rotation.eulerAngles);
                    Debug.Log("Nueva rotacion: " + animator.transform.rotation.eulerAngles);
                }
            }
        }

        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_atExit && !m_alreadyRotated)
            {
                m_alreadyRotated = true;
                Debug.Log("<color=#8AFFAA>¡Se fuerza al principe a rotar cuando se sube a la columna!</color>");
                // Replaces the whole world rotation, so any existing X or Z tilt is discarded
                // along with the old heading.
                animator.transform.rotation = Quaternion.Euler(0, 270, 0);
            }
        }
    }
}
