/*
 * Sends an enemy straight at the player at m_runSpeed and makes it explode on contact: it spawns
 * particles, plays a sound, deals one point of Normal damage to the player and calls KillEnemy.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Suicide")]
    public class SuicideEnemyState : EnemyState
    {
        public GameObject m_particulasExplosion;
        public AudioData m_sonidoExplosion;

        /// <summary>
        /// Recomputed at the start of each UpdateState before use, so no value carries over between
        /// frames or between enemies sharing this asset.
        /// </summary>
        private Vector3 m_directionToPlayer;
        private float m_distanceToPlayer;

        public override void InitializeState(Enemy e)
        {
            e.SetPlayerTransform();

            e.m_animator.SetBool("IsParado", false);

            e.m_isAiActive = true;
            e.m_currentBehaviour.m_mirarAlJugador = true;
        }

        public override void ResumeState(Enemy enemy)
        {
        }

        public override void UpdateState(Enemy e)
        {
            m_directionToPlayer = e.m_mainPlayerTransform.position - e.m_transform.position;
            m_distanceToPlayer = m_directionToPlayer.magnitude;
            m_directionToPlayer /= m_distanceToPlayer;

            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_runSpeed * Time.deltaTime;

            // This is the distance measured before this frame's step, so the explosion comes on
            // the frame after the enemy gets within 0.3 units.
            if (m_distanceToPlayer < 0.3f)
            {
                Instantiate(m_particulasExplosion, e.transform.position, Quaternion.identity);
                AudioManager.Instance.Play(this, m_sonidoExplosion);
                e.m_mainPlayerTransform.GetComponent<IDamageable>().TakeDamage(DamageType.Normal, 1);
                e.KillEnemy();
            }
        }
    }
}
