/*
 * Applies hits to one hit zone of the Lenador enemy. Damage is first offered to the Lenador
 * itself, and only if that call returns false is it taken from this zone's energy, subject to an
 * optional floor. The impact blink, sound and fire check then run on every hit that gets past the
 * disabled check, whether or not energy dropped.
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

namespace Velberen.ZPIW.Entities.Enemies
{
    public class LenadorCollisionVOlume:EnemyCollisionVolume
    {
        public Lenador m_lenador;
        public bool m_haveLimit;
        public bool m_isCabeza;
        public bool m_isCuerpo;
        public float m_limiteInferior;
        public int m_startingEnergy;
        public AudioData m_sonidoReventar;
        public bool m_isAlternative;
        public bool m_changesEnergyBar;
        [HideInInspector]
        public bool m_disabled;

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            if (m_disabled)
            {
                return;
            }
            if (m_lenador.RestEnergy(amount))
                return;
            // With a limit, energy only drops if it would stay above the floor. For example, a
            // starting energy of 100 and m_limiteInferior of 0.3 give a floor of 30, so from 40 a
            // 5-point hit leaves 35 but a 15-point hit is ignored. A limited body zone never loses
            // energy here.
            if (m_haveLimit && m_zone.m_energy - amount > m_startingEnergy * m_limiteInferior && !m_isCuerpo)
            {
                RestEnergy(amount);
            }
            else if (!m_haveLimit)
            {
                RestEnergy(amount);
            }

            RecieveImpactEffect();
            if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto != null)
                AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
            if (type == DamageType.Fire)
            {
                if (!m_lenador.m_isBurning)
                    m_lenador.TryStartBurning(attackerId);
            }
        }

        void RestEnergy(int amount)
        {
            m_zone.m_energy -= amount;
            // Only a head zone reacts to reaching zero or less, and disabling its collider stops
            // any further hits on it.
            if (m_zone.m_energy <= 0 && m_isCabeza)
            {
                SubstituirMesh();
                if (m_sonidoReventar != null)
                {
                    AudioManager.Instance.Play(this, m_sonidoReventar);
                }
                GetComponent<Collider>().enabled = false;
            }
        }

        protected override void RecieveImpactEffect()
        {
            // A hit that lands while a blink is already playing does not restart it.
            if (!m_isBlinking)
            {
                m_isBlinking = true;
                m_blinkTween.Restart();
            }
        }
    }
}
