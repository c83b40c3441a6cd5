/*
 * Fires an enemy projectile that slides along the ground plane at y 0.1 in a straight line, at
 * constant speed, toward and past the target. StartParabolicLaunch fixes the velocity and the
 * orientation. Updating moves the projectile each frame and switches it off after m_lifetime
 * seconds, wherever it is.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class ZigzagEnemyProjectile : EnemyProyectile
    {
        private float m_targetDistance;
        private float m_zigzagSteep;
        private float m_lifetimeSteep;
        private float m_directionFactor;
        public float m_horizontalDistance = 0.5f;
        /// <summary>
        /// Seconds the projectile lives after launch; Updating deactivates it once this is
        /// exceeded.
        /// </summary>
        public float m_lifetime = 5.0f;

        public override void StartParabolicLaunch(float angulo, float velocidadMovimiento, Vector3 target,
            float speedRotation, string axisRotation, bool alignDirection, ProjectilesManager projectilesManager, Enemy projectileOwner = null)
        {
            if (m_projectilesManager == null)
            {
                m_projectilesManager = projectilesManager;
            }

            if (m_projectilesManager != null)
            {
                m_projectilesManager.Register(gameObject);
            }

            if (m_enemyProjectileScaler != null)
            {
                m_enemyProjectileScaler.StartProjectileScale();
            }

            // The speed argument is used directly as units per second.
            m_speedMagnitude = velocidadMovimiento;
            m_speedRotation = speedRotation;

            // The projectile and its target are both flattened to y 0.1, so the direction has no
            // vertical part.
            transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);

            m_target = target;
            m_target.y = 0.1f;

            m_velocityVector = (m_target - transform.position).normalized * m_speedMagnitude;
            m_velocityVector.y = 0.0f;
            m_newPosition = transform.position;
            // The first position is set a quarter second of travel ahead, so the first Updating
            // jumps there; at speed 4 that is 1 unit.
            m_newPosition = transform.position + m_velocityVector * 0.25f;

            // Default facing, replaced below when alignDirection is set.
            transform.rotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);

            if (alignDirection)
            {
                Vector3 tangent = m_target - transform.position;
                // The normal is perpendicular to the travel direction and the world x axis.
                // LookRotation then points forward along the normal, with up along the travel
                // direction.
                Vector3 normal = Vector3.Cross(tangent, Vector3.left);
                transform.rotation = Quaternion.LookRotation(normal, tangent);

                if (m_debug)
                {
                    Debug.Log($"{name} se alinea con su trayectoria");
                }
            }

            DetermineRotation(axisRotation);

            if (m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles =
                    ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);
                m_currentTrajectoryParticles.transform.position = transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;
                m_currentTrajectoryParticles.transform.SetParent(transform);
                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }
            
            if (m_throwSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_throwSound);
            }
            
            m_zigzagSteep = 0.0f;
            m_lifetimeSteep = 0.0f;

            m_isLaunched = true;
        }

        public override void Updating()
        {
            if (!m_isLaunched)
            {
                return;
            }

            m_lifetimeSteep += Time.deltaTime;

            // On expiry, the trail particles are unlinked and the object is deactivated directly
            // instead of through FinishProjectile. The target is never checked, so the projectile
            // keeps going past it until then.
            if (m_lifetimeSteep > m_lifetime)
            {
                UnlinkFollowingParticles();
                m_isLaunched = false;
                gameObject.SetActive(false);
                return;
            }

            // Only x and z advance; y stays at 0.1.
            m_newPosition.x += m_velocityVector.x * Time.deltaTime;
            m_newPosition.z += m_velocityVector.z * Time.deltaTime;
            transform.position = m_newPosition;
        }
    }
}
