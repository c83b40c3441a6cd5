/*
 * Destructible barrel that flashes when hit and explodes once its energy falls below 1. Awake
 * builds a single reusable flash tween. TakeDamage either restarts that tween or triggers area
 * damage, spawns the explosion effect, plays the linked enemy's death sound and destroys the
 * barrel.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{
    public class ExplosionBarrel : MonoBehaviour, IDamageable
    {
        public Enemy m_enemy;

        public int m_energy;

        public int m_damage = 200;

        public float m_radius = 10f;

        public GameObject m_explosionFX;

        public Renderer m_renderer;

        public LayerMask m_layerMask;

        private Material m_material;

        private Tween m_blinkTween;

        private float m_blinkAmount;

        private float m_blinkMaxAmount = 0.35f;

        private float m_blinkDuration = 0.05f;

        private int m_blinkLoops = 4;

        private bool m_isBlinking;

        private void Awake()
        {
            // Renderer.materials returns this renderer's own material instances, so the flash
            // affects only this barrel.
            m_material = m_renderer.materials[0];
            m_material.SetColor("_FlashColor", Color.white);
            // The tween moves the flash amount from 0 to 0.35 in 0.05 s and yoyos 4 times (up,
            // down, up, down), ending at 0 after 0.2 s. Turning auto-kill off and pausing it keep
            // the tween alive for Restart.
            m_blinkTween = DOTween.To(() => m_blinkAmount, delegate (float x)
            {
                m_blinkAmount = x;
            }, m_blinkMaxAmount, m_blinkDuration);
            m_blinkTween.OnUpdate(delegate
            {
                m_material.SetFloat("_FlashAmount", m_blinkAmount);
            });
            m_blinkTween.SetLoops(m_blinkLoops, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(StopBlinking);
            m_blinkTween.SetAutoKill(false).Pause();
        }

        public void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
        {
            m_energy -= amount;
            // Example: m_energy 3 with hits of 1 flashes twice and explodes on the third hit; a
            // starting value of 0 explodes on the first hit.
            if (m_energy < 1)
            {
                Explosion.MakeExplosion(m_radius, base.transform.position, m_layerMask, DamageType.BombFrontal, m_damage, pushAmount, attackerId);
                Object.Instantiate(m_explosionFX, base.transform.position, Quaternion.identity);
                AudioManager.Instance.Play(this, m_enemy.m_data.m_sounds.m_sonidoMuerte, true, null, base.transform.position);
                Object.Destroy(base.gameObject);
            }
            else
            {
                RecieveImpactEffect();
            }
        }

        private void RecieveImpactEffect()
        {
            // A hit during a flash does not restart it; StopBlinking clears the flag when the
            // loops complete.
            if (!m_isBlinking)
            {
                m_isBlinking = true;
                m_blinkTween.Restart();
            }
        }

        private void StopBlinking()
        {
            m_isBlinking = false;
        }
    }
}
