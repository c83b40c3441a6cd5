/*
 * Gives a chick enemy one-hit death: any damage its enemy accepts awards score, spawns death
 * particles, plays the death sound and destroys the whole enemy object, with no energy tracking.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using UnityEngine;
using _ZombiePanicInWonderland.Scripts.Entities;
using _ZombiePanicInWonderland.Scripts.Entities.Enemies;
using PelvaNix;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    public class PollitoCollisionVolume : EnemyCollisionVolume
    {
        public GameObject m_particulasMorir;

        #region OVERRIDE

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            Debug.Log(!m_enemy.CanRecieveDamage(type, m_zone, amount));
            if (!m_enemy.CanRecieveDamage(type, m_zone, amount))
            {
                return;
            }

            // Gives 100 points to the attacker; the last flag is true only for frontal or rear
            // bomb damage.
            ScoreManager.Instance.AddScore(100, attackerId, m_enemy.transform, type == DamageType.BombFrontal || type == DamageType.BombRear);

            Instantiate(m_particulasMorir, transform.position, Quaternion.identity);

            AudioManager.Instance.Play(this, m_enemy.m_data.m_sounds.m_sonidoMuerte);

            Destroy(m_enemy.gameObject);
        }

        #endregion


    }

}
