/*
 * Routes damage on a Mono hit zone into that zone's energy and into the shared boss energy panel,
 * and calls Mono.DieMono when the energy runs out. At Start the zone looks up the panel by name.
 * If this zone drives the bar, it also registers its name and initial energy there.
 */
using DG.Tweening;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Entities
{
    public class MonoCollisionVolume : EnemyCollisionVolume
    {
        public Mono m_mono;
        public bool m_isAlternative;
        public bool m_changesEnergyBar;
        BossEnergyPanel m_monoEnergyPanel;

        void Start()
        {
            m_monoEnergyPanel = UIBossesEnergyController.Instance.GetScreen("MonoEnergyPanel") as BossEnergyPanel;
            if (m_changesEnergyBar)
            {
                m_monoEnergyPanel.SetEnergyParameters(this.name, m_initialEnergy, m_isAlternative);
            }
        }

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            // The enemy can veto a hit. A vetoed hit changes no energy and gives no feedback.
            if (!m_enemy.CanRecieveDamage(type, m_zone, amount))
                return;
            m_zone.m_energy -= amount;
            m_monoEnergyPanel.OnDamageReceived(this.name, m_zone.m_energy, amount, m_changesEnergyBar);
            // Below 1 means 0 or less. The collider is disabled so later hits never reach this
            // zone. The blink is rewound and the flash set to zero so the model is left unflashed
            // before the death sequence starts.
            if (m_zone.m_energy < 1)
            {
                GetComponent<Collider>().enabled = false;  
                m_blinkTween.Rewind();
                m_blinkAmount = 0f;
                AssignMaterialsCurrentFlash();
                m_mono.DieMono();
            }
            else
            {
                RecieveImpactEffect();
                if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                    AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
                if (type == DamageType.Fire)
                {
                    if (!m_enemy.m_isBurning)
                        m_enemy.TryStartBurning(attackerId);
                }
            }
        }
        
        protected override void RecieveImpactEffect()
        {
            if (!m_isBlinking)
            {
                m_isBlinking = true;
                m_blinkTween.Restart();
            }
        }
    }
}
