/*
 * Acts as one damage zone of the pheasant boss and decides where each hit goes. Before the boss is
 * brought down, every accepted hit goes to Faisan.TakeDamagePrimeraFase, which moves it onto a
 * random wing. Afterwards, each enabled zone loses its own energy in RestHealth. RestHealth keeps
 * a floor while m_lifeLimitEnabled is set and reports each loss to the boss energy panel. When
 * energy falls below 1 it turns off the collider and calls Faisan.OnDestroyZone with the zone
 * name.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using UnityEngine;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{

    public class FaisanCollisionVOlume : EnemyCollisionVolume
    {
        public bool m_debug;

        public Faisan m_faisan;

        public bool m_lifeLimitEnabled;
        public bool m_changesEnergyBar;
        public bool m_isAlternative;

        public float m_inferiorProcentajeLimit = 0.5f;

        [HideInInspector]
        public bool m_disabled;
        private BossEnergyPanel m_faisanEnergyPanel;

        private void Start()
        {
            // Only zones flagged m_changesEnergyBar register a bar. Every zone still keeps the
            // panel reference for its damage reports.
            m_faisanEnergyPanel = UIBossesEnergyController.Instance.GetScreen("FaisanEnergyPanel") as BossEnergyPanel;
            if (m_changesEnergyBar)
            {
                m_faisanEnergyPanel.SetEnergyParameters(name, m_initialEnergy, m_isAlternative);
            }
        }

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
        {
            if (m_debug)
                Debug.Log("impacto en el colision volume");

            if (!m_enemy.CanRecieveDamage(type, m_zone, amount)) 
                return;

            // First phase: the struck zone loses nothing itself, and m_disabled is not consulted.
            if (!m_faisan.m_isBringedDown)
            {
                m_faisan.TakeDamagePrimeraFase(amount, type);
            }
            else
            {
                if (!m_disabled)
                {
                    if (m_debug)
                        Debug.Log("no esta deshabilitado");

                    RestHealth(type, attackerId, amount);
                }
            }
        }

        public void RestHealth(DamageType type, int attackerId, int amount)
        {
            // A zone whose energy is already below 1 ignores further hits.
            if (m_zone.m_energy < 1) return;

            // Logica para los diferentes estados al recibir daño.
            if (m_lifeLimitEnabled)
            {
                if (m_debug)
                    Debug.Log("tiene limite de vida");

                // The floor is checked before subtracting, so the last allowed hit can go past it.
                // Example: initial 100 and limit 0.5; at energy 60 a 20-point hit leaves 40, and
                // later hits are ignored.
                if (m_zone.m_energy > m_initialEnergy * m_inferiorProcentajeLimit)
                {
                    if (m_debug)
                        Debug.Log("como aun no ha llegado al limite le quito vida");
                    m_zone.m_energy -= amount;
                    m_faisanEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, m_changesEnergyBar);
                }
            }
            else // Hay que bajarle vida si o si.
            {
                if (m_debug)
                    Debug.Log("NO tiene limite de vida ais que le quito vida si o si");

                m_zone.m_energy -= amount;
                m_faisanEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, m_changesEnergyBar);
            }
            if(m_debug)
            Debug.Log("la nueva vida es: " + m_zone.m_energy);

            if (m_zone.m_energy < 1) // Se tiene que destruir la zona.
            {
                if (m_debug)
                    Debug.Log("he acabado con la zona de daño asi que la tengo que destruir");
                // On destruction the collider goes off and the blink is stopped with normal
                // materials restored, before the boss reacts. The mesh is substituted only for
                // Normal and Fire damage.
                GetComponent<Collider>().enabled = false;
                m_blinkTween.Rewind();
                m_blinkAmount = 0f;
                AssignMaterialsCurrentFlash();

                m_faisan.OnDestroyZone(m_zone.m_collisionVolume);
                if (type == DamageType.Normal || type == DamageType.Fire)
                {
                    SubstituirMesh();
                }
            }
            else // Hacemos vibrar la zona para indicar que le ha entrado un impacto.
            {
                if (m_debug)
                    Debug.Log("como aun le queda vida solo hago el efecto del disparo");

                // In the first phase, flashing is left to TakeDamagePrimeraFase, which flashes all
                // four zones.
                if (m_faisan.m_isBringedDown)
                {
                    RecieveImpactEffect();
                }
                

                if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                {
                    AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[UnityEngine.Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
                }

                // En caso de recibir daño de solaz, empieza a arder.
                if (type == DamageType.Fire && !m_enemy.m_isBurning)
                    m_enemy.TryStartBurning(attackerId);
            }
        }
        public void FlashZone()
        {
            RecieveImpactEffect();
        }

        protected override void RecieveImpactEffect()
        {
            if (!m_isBlinking)
            {
                // Starts the blink only when none is running, so rapid hits do not restart it.
                m_isBlinking = true;
                m_blinkTween.Restart();
            }
        }
    }
}
