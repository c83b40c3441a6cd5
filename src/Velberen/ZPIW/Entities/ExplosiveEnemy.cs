/*
 * Enemy whose death also detonates. BeginDie plays the death sound and animation, adds score and
 * drops an item. It then shakes the camera and deals BombRear area damage around the body plus an
 * offset. It can also look up a named scene object and call SetActivators on its
 * DestructibleActivator. Finally it swaps the mesh on each collision volume and finishes through
 * KillEnemy.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Entities
{
    public class ExplosiveEnemy : Enemy
    {
        [FoldoutGroup("Parametros de Explosion", 0)]
        public IntReference m_damageAtExplosion;

        [FoldoutGroup("Parametros de Explosion", 0)]
        public FloatReference m_explosionRadius;

        [FoldoutGroup("Parametros de Explosion", 0)]
        public Vector3Reference m_explosionCenterOffset;

        [FoldoutGroup("Parametros de Explosion", 0)]
        public LayerMask m_explosionLayerMask;
        
        [FoldoutGroup("Parametros de Explosion", 0)]
        public string m_destructibleADesactivar;

        public override void BeginDie(string triggerAnimation, int attackerId = 0, bool bombDeath = false, bool onDestructibleDeath = false)
        {
            // This guard makes the sequence run once even if several hits arrive.
            if (m_isDead || m_haveBeginDie)
            {
                return;
            }
            m_haveBeginDie = true;
            m_isAiActive = false;
            if (m_data.m_sounds.m_sonidoMuerte != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_data.m_sounds.m_sonidoMuerte, false);
            }
            m_animator.SetBool("IsDie", true);
            m_animator.SetTrigger("Die");
            ScoreManager.Instance.AddScore(m_data.m_scoreAtDeath, attackerId, m_transform, bombDeath);
            SpawnItem(attackerId);
            CameraShake.Instance.Shake(0.7f, 0.8f);
            // The explosion damage is credited to the same attackerId as the score.
            Explosion.MakeExplosion(m_explosionRadius.Value, base.transform.position + m_explosionCenterOffset.Value, m_explosionLayerMask, DamageType.BombRear, m_damageAtExplosion.Value, 0f, attackerId);
            if (!string.IsNullOrEmpty(m_destructibleADesactivar))
            {
                // GameObject.Find returns only active objects, so an inactive target is skipped.
                GameObject g = GameObject.Find(m_destructibleADesactivar);
                if(g != null)
                {
                    g.GetComponent<DestructibleActivator>().SetActivators();
                    
                    Debug.Log("Se desactiva " + g.name);
                }
            }
            for (int i = 0; i < m_colliders.Length; i++)
            {
                m_colliders[i].GetComponent<EnemyCollisionVolume>().SubstituirMesh();
            }
            KillEnemy(onDestructibleDeath);
        }
    }
}
