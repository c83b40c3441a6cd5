/*
 * Moves an enemy to m_targetMovement at m_eventSpeed, then hands control back. On arrival it
 * restores the attack permission saved in InitializeState. It then either re-initializes
 * m_lastState or turns the AI off with no current state.
 */
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Moverse")]
    public class MovementToTargetEnemyState : EnemyState
    {
        public override void InitializeState(Enemy e)
        {
            if (e.m_debug)
            {
                Debug.Log($"{e.name} inicializa Mover a un Punto");
            }

            e.m_animator.SetBool("CanPlayDamageAnimations", e.m_data.m_ia.m_detenerseAlRecibirDanyo);
            e.m_animator.SetBool("IsParado", false);
            e.m_currentBehaviour.m_isInMovement = true;
            e.m_mirarAlJugador = false;
            e.m_mirarEnDireccion = true;
            e.m_isAiActive = true;
            // Kept so ArriveToTarget can give back the permission the enemy had before this move.
            e.m_lastAttackPermission = e.m_canAttack;
            e.m_canAttack = false;
        }

        public override void ResumeState(Enemy e)
        {
        }

        public override void UpdateState(Enemy e)
        {
            if (!e.m_currentBehaviour.m_isInMovement)
            {
                return;
            }

            if (e.m_debug)
            {
                Debug.Log($"{e.name} se mueve al punto {e.m_targetMovement}");
            }

            e.transform.position = Vector3.MoveTowards(e.m_transform.position, e.m_targetMovement,
                Time.deltaTime * e.m_eventSpeed);

            // Only x is compared, so the move ends once x matches even if y or z still differ.
            if (MathUtils.AreSame(e.transform.position.x, e.m_targetMovement.x))
            {
                ArriveToTarget(e);
            }
        }

        private void ArriveToTarget(Enemy e)
        {
            e.m_currentBehaviour.m_isInMovement = false;
            e.m_animator.SetBool("IsRunning", false);
            e.m_animator.SetBool("CanPlayDamageAnimations", true);
            e.m_animator.SetTrigger("EndEvent");
            e.m_mirarAlJugador = true;
            e.m_canAttack = e.m_lastAttackPermission;

            // The previous state is re-initialized rather than resumed, so it starts over from its
            // own InitializeState.
            if (e.m_lastState != null)
            {
                e.m_currentState = e.m_lastState;
                e.m_currentState.InitializeState(e);
            }
            else
            {
                // With no previous state, the enemy is left with its AI inactive and no current
                // state.
                e.m_isAiActive = false;
                e.m_currentState = null;
            }
        }
    }
}
