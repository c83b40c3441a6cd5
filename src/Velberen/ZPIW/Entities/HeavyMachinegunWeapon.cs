/*
 * Fires a heavy machine gun. Each DoShoot call starts the loop vibration once per burst,
 * sphere-casts the aim ray to refresh the stored hit and whether its collider is on layer 11,
 * starts the muzzle particles and audio on the first shot, uses one unit of ammo, and then spawns
 * the visible bullet at the end of the frame through a coroutine. Bullets are chosen at random
 * between the stats projectile and m_extraProjectile. They appear only when the target is farther
 * than the show distance and carry an impact flag only inside the max shot distance. StopShooting
 * hides the muzzle particles and stops the vibration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix.InputSystem.Scripts;
using PelvaNix.VibrationManager;
using PelvaNix;
using static Velberen.ZPIW.Data.Enumerators;

namespace Velberen.ZPIW.Entities
{
    public class HeavyMachinegunWeapon : Weapon
    {
        public GameObject m_extraProjectile;
        public Transform m_shellsOrigin;



        private Projectile m_lastProjectileInstance;
        private GameObject m_currentShootingParticles;
        private bool m_pairShot;
        /// <summary>
        /// Kept between calls: on a sphere-cast miss, the value from the last successful hit is
        /// passed on again.
        /// </summary>
        private bool m_isAnEnemy;

        private void Start()
        {
            base.Start();

            // The muzzle particles are created once as a child of the shoot origin and toggled,
            // not pooled. Their active state also tells DoShoot whether the burst has already
            // started.
            m_currentShootingParticles = Instantiate(m_stats.m_shootingParticles, m_shootOrigin);
            m_currentShootingParticles.transform.localPosition = Vector3.zero;
            m_currentShootingParticles.SetActive(false);
        }

        public override void StopShooting()
        {
            base.StopShooting();
            m_isPlayingShootingVibrationEffects = false;
            m_currentShootingParticles.SetActive(false);

            if (NintendoSwitchVibrationhandler.Instance != null)
            {
                if (m_currentWeapon.m_playerNumber.Value < 1)
                {
                    VibrationManager.Instance.StopLoopVibration(PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.StopLoopVibration(PlayerVibration.Player2);
                }
            }
           
        }

        protected override void DoShoot()
        {

            if (!m_isPlayingShootingVibrationEffects)
            {
                if (m_currentWeapon.m_playerNumber.Value < 1)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.MachineGunLoop, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.MachineGunLoop, PlayerVibration.Player2);
                }
                m_isPlayingShootingVibrationEffects = true;
            }



            if (Physics.SphereCast(m_shootImpactHit.Ray, m_stats.m_radius, out RaycastHit raycastHit,
                float.PositiveInfinity, m_shootImpactHit.LayerMask))
            {
                m_shootImpactHit.Hit = raycastHit;
                m_isAnEnemy = raycastHit.collider.gameObject.layer == 11;
            }


            // Inactive muzzle particles mean this is the first shot of a burst, so the first-shot
            // clip plays and the cyclic clip is scheduled only then.
            if(!m_currentShootingParticles.activeInHierarchy)
            {
                AudioManager.Instance.PlayOneShot(this, m_stats.m_clipFirstShot);
                AudioManager.Instance.PlayDelayed(this, m_stats.m_clipCyclicShot,
                    m_stats.m_loopAudioClipDelay.Value);


                m_currentShootingParticles.SetActive(true);
            }

            m_ammo.RestAmmo();
            // The coroutine reads m_shootImpactHit.Hit only at the end of the frame, so it uses
            // whatever hit is stored at that moment.
            StartCoroutine(InstantiateProjectile(m_isAnEnemy));
        }

        private IEnumerator InstantiateProjectile(bool isAnEnemy)
        {
            yield return new WaitForEndOfFrame();
            float distance = Vector3.Distance(m_shootOrigin.position, m_shootImpactHit.Hit.point);
            // Example with show distance 2 and max distance 30: a hit 1.5 away spawns nothing, 10
            // away spawns a bullet with an impact, and 40 away spawns a bullet without an impact,
            // whose lifetime then comes from its non-impact lifetime.
            if (distance > m_stats.m_distanceToShowShotFx.Value)
            {
                if(m_pairShot)
                {
                    HeavyMachinegunProjectile(m_shootOrigin.position, m_shootImpactHit.Hit.point,
                       m_stats.m_projectile, isAnEnemy, (distance < m_stats.m_maxShotDistance.Value));
                }
                else
                {
                    HeavyMachinegunProjectile(m_shootOrigin.position, m_shootImpactHit.Hit.point,
                       m_extraProjectile, isAnEnemy, (distance < m_stats.m_maxShotDistance.Value));
                }

                // Re-rolled with a 50% chance only after a spawn. The field starts false, so the
                // first visible bullet uses m_extraProjectile.
                m_pairShot = Random.value > 0.5f;
            }
            yield return null;
        }

        private void HeavyMachinegunProjectile(Vector3 origin, Vector3 impact, GameObject bullet,
            bool isAnEnemy, bool hasImpact)
        {
            // Position and identity rotation are set before InitializeProjectile, which aims the
            // bullet from this position toward the impact point.
            var projectile = ObjectPoolingManager.Instance.GetObject(bullet);
            projectile.transform.position = origin;
            projectile.transform.rotation = Quaternion.identity;

            m_lastProjectileInstance = projectile.GetComponent<Projectile>();
            m_lastProjectileInstance.InitializeProjectile(impact, hasImpact, isAnEnemy, true);
        }
    }
}
