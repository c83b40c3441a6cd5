/*
 * Fires a light machine gun without vibration, ammo use or its own cast. DoShoot reads the hit
 * already stored in m_shootImpactHit, decides from the collider's layer whether the target counts
 * as an enemy, starts the muzzle particles and audio on the first shot of a burst, and spawns a
 * pooled bullet at the end of the frame when the target is far enough away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
    public class MachinegunWeapon : Weapon
    {
        #region PrivateVariables

        private Projectile m_lastProjectileInstance;
        private GameObject m_currentShootingParticles;

        #endregion

        private void Start()
        {
            base.Start();

            // Created once under the shoot origin and toggled; its active state marks whether the
            // current burst has already started.
            m_currentShootingParticles = Instantiate(m_stats.m_shootingParticles, m_shootOrigin);
            m_currentShootingParticles.transform.localPosition = Vector3.zero;
            m_currentShootingParticles.SetActive(false);
        }

        public override void StopShooting()
        {
            base.StopShooting();
            m_currentShootingParticles.SetActive(false);
        }

        protected override void DoShoot()
        {
            bool isAnEnemy = false;

            // Without a stored collider, the target is treated as not being an enemy.
            if(this.m_shootImpactHit.Hit.collider != null)
            {
                isAnEnemy = this.m_shootImpactHit.Hit.collider.gameObject.layer == 11;
            }


            if (!m_currentShootingParticles.activeInHierarchy)
            {
                AudioManager.Instance.PlayOneShot(this, m_stats.m_clipFirstShot);

                AudioManager.Instance.PlayDelayed(this, m_stats.m_clipCyclicShot,
                           m_stats.m_loopAudioClipDelay.Value);
                m_currentShootingParticles.SetActive(true);
            }


            // Spawning waits for the end of the frame, so the distance and impact point are read
            // from the hit stored at that time.
            StartCoroutine(InstantiateProjectile(isAnEnemy));
        }

        private IEnumerator InstantiateProjectile(bool isAnEnemy)
        {
            yield return new WaitForEndOfFrame();

            float distance = Vector3.Distance(this.m_shootOrigin.position,
                this.m_shootImpactHit.Hit.point);

            //Y si el objetivo de tiro está a cierta distancia.
            if (distance > m_stats.m_distanceToShowShotFx.Value)
            {
                // The impact flag is true only inside the max shot distance; farther shots fly
                // without an impact effect.
                MachinegunProjectile(isAnEnemy, 
                    distance < m_stats.m_maxShotDistance.Value);

            }

            yield return null;
        }

        private void MachinegunProjectile(bool isAnEnemy,
            bool hasImpact)
        {
            // Always uses the stats projectile; the bullet is placed at the muzzle with identity
            // rotation, and InitializeProjectile then turns it toward the hit point.
            var projectile = ObjectPoolingManager.Instance.GetObject(m_stats.m_projectile);
            projectile.transform.position = this.m_shootOrigin.position;
            projectile.transform.rotation = Quaternion.identity;

            m_lastProjectileInstance = projectile.GetComponent<Projectile>();
            m_lastProjectileInstance.InitializeProjectile(m_shootImpactHit.Hit.point,
                hasImpact,
                isAnEnemy,
                true);
        }
    }
}
