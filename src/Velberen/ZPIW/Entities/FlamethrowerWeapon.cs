/*
 * Drives a flamethrower as a continuous beam. Each DoShoot call starts the looping controller
 * vibration once per burst, sphere-casts along the aim ray to find the impact point, eases the
 * nozzle toward that point, and makes sure one pooled flame particle object is playing and
 * following the nozzle. The flags m_isPlayingShootingVibrationEffects and m_effectsPlaying make
 * the vibration start and the particle and audio start happen only on the first call of a burst.
 * StopShooting clears both flags, turns the particles off, resets the nozzle rotation and stops
 * the loop vibration. A player number below 1 maps to player one and any other number to player
 * two.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix.InputSystem.Scripts;
using PelvaNix.VibrationManager;
using PelvaNix.Scripts;
using PelvaNix;
using Velberen.ZPIW.Managers;
using static Velberen.ZPIW.Data.Enumerators;

namespace Velberen.ZPIW.Entities
{
    public class FlamethrowerWeapon : Weapon
    {
        #region PrivateVariables

        private float[] m_originalEffectsRateOvertime;
        private bool m_effectsPlaying;
        /// <summary>
        /// Pooled flame object taken when a burst starts; kept so StopShooting can turn its
        /// particles off. It is not cleared afterwards, so a later stop acts on the same object
        /// again.
        /// </summary>
        private GameObject m_currentShootingParticles;

        #endregion


        #region InheritedMethods

        public override void StopShooting()
        {
            base.StopShooting();

            if (m_currentShootingParticles != null)
            {
                m_currentShootingParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
            }

            // Undoes the rotation ReorientateShootOrigin built up during the burst, so the next
            // burst starts aligned with the parent.
            m_shootOrigin.transform.localRotation = Quaternion.identity;
            m_effectsPlaying = false;


            m_isPlayingShootingVibrationEffects = false;
            // The loop vibration is stopped only when the Switch vibration handler singleton
            // exists.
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
            if(!m_isPlayingShootingVibrationEffects)
            {
                if (m_currentWeapon.m_playerNumber.Value < 1)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.LanzallamasLoop, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.LanzallamasLoop, PlayerVibration.Player2);
                }
                m_isPlayingShootingVibrationEffects = true;
            }


            // The sphere cast uses the weapon's radius and unlimited range. On a miss, the stored
            // hit keeps its previous value and the nozzle is not turned.
            if (Physics.SphereCast(m_shootImpactHit.Ray, m_stats.m_radius, out RaycastHit raycastHit,
                float.PositiveInfinity, m_shootImpactHit.LayerMask))
            {
                m_shootImpactHit.Hit = raycastHit;
                ReorientateShootOrigin(raycastHit.point);
            }

            PlayEffects();
            
            // One unit of ammo is used per DoShoot call, so the consumption rate follows how often
            // the base class calls it.
            m_ammo.RestAmmo();
        }

        #endregion

        /// <summary>
        /// Blends the nozzle halfway toward the wanted rotation on each call, so the nozzle
        /// converges over consecutive frames: after three calls it has covered 1 − 0.5³ = 87.5% of
        /// the starting angle difference. When the target is within 0.5 units or has a lower world
        /// z than the nozzle, the wanted rotation is the parent's rotation instead of a look at the
        /// target.
        /// </summary>
        private void ReorientateShootOrigin(Vector3 targetPosition)
        {
            Quaternion lookRotation;
            //If the distance between the temple and the target is too short, orientate flame with the parent's rotation.
            if(Vector3.Distance(m_shootOrigin.transform.position, targetPosition) < 0.5f
                || targetPosition.z < m_shootOrigin.transform.position.z)
            {
                lookRotation = m_shootOrigin.transform.parent.rotation;
            }
            else
            {
                lookRotation = Quaternion.LookRotation(targetPosition - m_shootOrigin.transform.position);
            }
            m_shootOrigin.transform.rotation = Quaternion.Slerp(m_shootOrigin.transform.rotation, lookRotation, 0.5f);
        }
        

        private void PlayEffects()
        {
            //If the effects are over.
            if (!m_effectsPlaying)
            {
                // Runs only when no burst is active. FlamethrowerTrail then follows m_shootOrigin
                // through m_transformToFollow, so later frames do not need to reposition it.
                m_currentShootingParticles = ObjectPoolingManager.Instance.GetObject(
                    m_stats.m_shootingParticles);
                m_currentShootingParticles.transform.position = m_shootOrigin.position;
                m_currentShootingParticles.transform.rotation = m_shootOrigin.rotation;
                m_currentShootingParticles.GetComponent<FlamethrowerTrail>().m_transformToFollow = m_shootOrigin;
                m_currentShootingParticles.SetActive(true);

                // The cyclic clip starts after the configured loop delay, once per burst.
                AudioManager.Instance.PlayDelayed(this, m_stats.m_clipCyclicShot,
                        m_stats.m_loopAudioClipDelay.Value);
            }
            m_effectsPlaying = true;
        }
    }
}
