/*
 * Base for enemy behaviour assets: each state receives an Enemy and keeps its progress there, and
 * UpdateAttack supplies a shared attack countdown.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public abstract class EnemyState : ScriptableObject
    {
        protected Vector3 m_newPosition;

        public abstract void InitializeState(Enemy enemy);
        public abstract void ResumeState(Enemy enemy);
        public abstract void UpdateState(Enemy enemy);

        public virtual void UpdateAttack(Enemy enemy)
        {
            // Counts down only while attacks are allowed, none is running and no cinematic is
            // active; StartAttack fires at zero or below.
            if (!enemy.m_isAttacking && enemy.m_canAttack && !enemy.m_inCinematicMode.Value)
            {
                enemy.m_currentTimeToAttack -= Time.deltaTime;

                if (enemy.m_currentTimeToAttack <= 0.0f)
                {
                    enemy.StartAttack();
                }
            }
        }

        public virtual void FinishState(Enemy e)
        {
        }
    }
}
