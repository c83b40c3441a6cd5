/*
 * Makes an enemy walk straight at the player and switch to grabbing once closer than
 * m_distanciaParaAgarrar. The attack permission is saved and turned off on entry and is restored
 * only when the grab begins.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/IrHaciaJugador")]
    public class IrHaciaJugador : AgarrarEnemyState
    {
        public override void InitializeState(Enemy e)
        {
            e.SetPlayerTransform();

            e.m_animator.SetBool("IsParado", false);
            e.m_animator.SetBool("CanPlayDamageAnimations", e.m_data.m_ia.m_detenerseAlRecibirDanyo);
            e.m_animator.SetInteger("WalkMode", 0);

            e.m_isAiActive = true;
            e.m_isAgarrando = false;
            e.m_mirarAlJugador = true;
            // Saved so the grab can give it back; until then the enemy cannot start attacks.
            e.m_lastAttackPermission = e.m_canAttack;
            e.m_canAttack = false;
            
            e.m_currentBehaviour.m_isInMovement = true;
        }

        public override void ResumeState(Enemy enemy)
        {
        }

        public override void UpdateState(Enemy e)
        {
            // Once a grab, a stop or an attack is under way, this state no longer moves the enemy.
            if (e.m_isAgarrando || !e.m_currentBehaviour.m_isInMovement || e.m_isAttacking)
            {
                return;
            }

            m_directionToPlayer = e.m_mainPlayerTransform.position - e.m_transform.position;
            m_distanceToPlayer = m_directionToPlayer.magnitude;
            // Dividing by the distance normalises the direction, so the step is m_speed units per
            // second.
            m_directionToPlayer /= m_distanceToPlayer;

            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_speed * Time.deltaTime;

            if (Vector3.Distance(e.transform.position, e.m_mainPlayerTransform.position) <
                e.m_currentBehaviour.m_distanciaParaAgarrar)
            {
                // Setting m_isAgarrando makes every later UpdateState return early.
                e.m_isAgarrando = true;
                e.m_animator.SetBool("CanPlayDamageAnimations", true);
                e.m_animator.SetBool("IsParado", true);
                e.m_currentBehaviour.m_isInMovement = false;
                e.m_mirarAlJugador = true;
                e.m_canAttack = e.m_lastAttackPermission;
            }
        }
    }
}
