/*
 * Handles hits on one collision zone of a ReinaOrdenando boss. Each accepted hit subtracts from
 * the zone's energy and reports it to the boss energy panel found in Start. When the energy
 * reaches zero, the collider is disabled, the blink is reset, the enemy is marked dead and
 * KillEnemy swaps the mesh and sets the queen's state to ST_DIE. Otherwise the zone blinks, plays
 * a random impact sound and may start burning on fire damage.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using PelvaNix;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{
    public class ReinaOrdenandoCollisionVolume : EnemyCollisionVolume
    {
        #region Propiedades
        public ReinaOrdenando m_enemyreina;
        private BossEnergyPanel m_reinaEnergyPanel;
        #endregion

        #region Métodos
        private void Start()
        {
            this.m_reinaEnergyPanel = UIBossesEnergyController.Instance.GetScreen("ReinaEnergyPanel") as BossEnergyPanel;
        }

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            // Hits the enemy refuses leave energy, panel and effects untouched.
            if (!this.m_enemy.CanRecieveDamage(type, this.m_zone, amount))
            {
                return;
            }

            this.m_zone.m_energy -= amount;
            // The panel is looked up in Start, so Start must have run before the first hit.
            this.m_reinaEnergyPanel.OnDamageReceived(name, this.m_zone.m_energy, amount, true);

            // El enemigo muere
            if (this.m_zone.m_energy <= 0)
            {
                GetComponent<Collider>().enabled = false;

                this.m_blinkTween.Rewind();
                this.m_blinkAmount = 0;
                AssignMaterialsCurrentFlash();

                this.m_enemy.m_isDead = true;

                // Elegir la animación de muerte dependiendo del tipo de daño
                KillEnemy(type, attackerId);
            }
            else
            {
                RecieveImpactEffect();

                // Play impact sound
                if (this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                {
                    // Random.Range with ints excludes the upper bound, so the index is always
                    // valid. The Length check rules out an empty list.
                    AudioManager.Instance.PlayOneShot(this, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
                }

                // Burning starts only on fire damage and only if the enemy is not already burning.
                if (type == DamageType.Fire && !this.m_enemy.m_isBurning)
                {
                    this.m_enemy.TryStartBurning(attackerId);
                }
            }
        }

        /// <summary>
        /// Shows the burst mesh, spawns pooled burst particles at this zone when they are set, and
        /// hands the death to the queen's state machine.
        /// </summary>
        protected override void KillEnemy(DamageType type, int attackerId = 0)
        {
            // Eenmigo muere
            m_mesh.SetActive(false);
            this.m_meshReventada.SetActive(true);

            if (this.m_particulasAlReventar != null)
            {
                GameObject burstParticles = ObjectPoolingManager.Instance.GetObject(this.m_particulasAlReventar);
                burstParticles.transform.position = transform.position;

                ParticleSystemInstance instanceParticles = burstParticles.GetComponent<ParticleSystemInstance>();
                instanceParticles.m_looping = false;
            }
            this.m_enemyreina.SetState(ReinaOrdenando.QueenCommandState.ST_DIE);
        }
        #endregion
    }
}
