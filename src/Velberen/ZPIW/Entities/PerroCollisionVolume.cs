/*
 * Handles hits on one damage zone of the Perro boss and mirrors them on the shared dog energy
 * panel, keyed by this object's name. A hit that CanRecieveDamage accepts lowers the zone's
 * energy. Below 1, the collider is disabled, the blink reset and Perro.DiePerro called; otherwise
 * the zone blinks, plays a random impact sound and may start burning.
 */
using System;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using UnityEngine;
using _ZombiePanicInWonderland.Scripts.Entities;
using _ZombiePanicInWonderland.Scripts.Entities.Enemies;
using PelvaNix;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.UI;

namespace Velberen.ZPIW.Entities
{
    public class PerroCollisionVolume : EnemyCollisionVolume
    {
        public Perro m_perro;
        public bool m_isAlternative;
        public bool m_changesEnergyBar;

        private UI.BossEnergyPanel m_perroEnergyPanel;

        void Start()
        {
            m_perroEnergyPanel = UIBossesEnergyController.Instance.GetScreen("PerroEnergyPanel") as BossEnergyPanel;

            // Only volumes with m_changesEnergyBar register their starting energy, but every
            // volume reports damage to the panel.
            if (m_changesEnergyBar)
                m_perroEnergyPanel.SetEnergyParameters(name, m_initialEnergy, m_isAlternative);
        }

        #region OVERRIDE

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            if (!m_enemy.CanRecieveDamage(type, m_zone, amount))
            {
                return;
            }

            m_zone.m_energy -= amount;

            m_perroEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, m_changesEnergyBar);
            
            // Energy under 1 kills (3 minus 3 gives 0); disabling the collider ends further hits
            // on this zone.
            if (m_zone.m_energy < 1)
            {
                GetComponent<Collider>().enabled = false;

                m_blinkTween.Rewind();
                m_blinkAmount = 0f;
                AssignMaterialsCurrentFlash();

                m_perro.DiePerro();
            }
            else
            {
                RecieveImpactEffect();

                if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                    AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[UnityEngine.Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
            

                if(type == DamageType.Fire && !m_enemy.m_isBurning)
                {
                    m_enemy.TryStartBurning(attackerId);
                }
            }
        }

        protected override void RecieveImpactEffect()
        {
            // Arrancamos el efecto de impacto
            if (!m_isBlinking)
            {
                m_isBlinking = true;
                m_blinkTween.Restart(true);
            }
        }

        #endregion


    }



}
