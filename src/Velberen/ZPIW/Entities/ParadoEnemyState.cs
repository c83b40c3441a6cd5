/*
 * Keeps an enemy idle. While the animator's IsParado flag is false, it walks the enemy along world
 * -z at m_speed, facing that way. InitializeState sets the flag so the enemy stands still.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Parado")]
    public class ParadoEnemyState : EnemyState
    {
        public override void UpdateState(Enemy enemy)
        {
            if (!enemy.m_animator.GetBool("IsParado"))
            {
                enemy.m_transform.position += Vector3.back * enemy.m_currentIaData.m_speed * Time.deltaTime;
                enemy.m_transform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
            }
        }

        public override void InitializeState(Enemy enemy)
        {
            enemy.m_animator.SetBool("IsParado", true);
        }

        public override void ResumeState(Enemy enemy)
        {
            // Resuming does not set IsParado again.
            enemy.m_animator.SetBool("CanPlayDamageAnimations", true);
        }
    }
}
