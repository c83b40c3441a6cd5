/*
 * Applies damage to this prince hit zone and shows its remaining energy on a boss energy panel.
 * Each accepted hit lowers the zone's energy and updates the panel; a hit that leaves zero or less
 * stops the blink and starts the prince's celebration death, while other hits flash, play a sound
 * and may set fire.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class PrincipeCelebracionCollisionVolume : EnemyCollisionVolume
    {
        public PrincipeCelebracion m_principe;

        BossEnergyPanel m_principeEnergyPanel;

        public PrincipeCelebracionCollisionVolume()
        {
        }
        
        private void Start()
        {
            // The panel is looked up once by its screen key; TakeDamage relies on Start having
            // already run so that this field is set.
            m_principeEnergyPanel = UIBossesEnergyController.Instance.GetScreen("PrincipeEnergyPanel") as BossEnergyPanel;
            m_principeEnergyPanel.SetEnergyParameters(name, m_zone.m_energy, false);
        }

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
        {    
            if (!m_enemy.CanRecieveDamage(type, m_zone, amount))
            {
                return;
            }

            // Energy is not clamped: a zone with 10 energy hit for 15 drops to -5, which still
            // counts as depleted below.
            m_zone.m_energy -= amount;

            m_principeEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, true);

            if (m_zone.m_energy <= 0)
            {
                // disable collider
                GetComponent<Collider>().enabled = false;
   
                // reset der efecto de parpadeo
                m_blinkTween.Rewind();
                m_blinkAmount = 0f;
                AssignMaterialsCurrentFlash();
   
                // llama a la muerte con celebración
                m_principe.DieCelebracion();            
            }
            else
            {
                RecieveImpactEffect();
            
                // The length check avoids calling Random.Range(0, 0); the integer overload
                // excludes its upper bound, so the index stays inside the array.
                if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                {
                    AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[UnityEngine.Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
                }
            
                if (type == DamageType.Fire && !m_enemy.m_isBurning)
                {
                    m_enemy.TryStartBurning(attackerId);
                }            
            }
        }
        
        protected override void RecieveImpactEffect()
        {
            // A hit that lands while a blink is still running does not restart it.
            if (!m_isBlinking)
            {
                m_isBlinking = true;
                m_blinkTween.Restart();
            }
        }
    }
}
