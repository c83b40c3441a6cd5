/*
 * Launches an enemy projectile whose height and x position follow parabolas while z moves at a
 * constant rate, so all three reach the target together. StartParabolicLaunch computes the
 * starting velocities and two constant accelerations. Updating integrates them each frame and
 * finishes the projectile when it falls below -2.5 or, when not accelerating downwards, climbs to
 * the target height.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class WindEffectEnemyProjectile : EnemyProyectile
    {
        private float m_aceleracionHorizontal;
        /// <summary>
        /// Scales the starting x speed against the vertical one; the target x is still reached,
        /// because the horizontal acceleration is solved to make up the difference.
        /// </summary>
        public float m_horizontalMultiplier = 1.5f;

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

            m_align = alignDirection;
            // Clamping to 0–89 degrees keeps cos positive, so for a positive speed the projectile
            // starts drifting toward +x. With a target at the same x, it curves out and back.
            m_angulo = Mathf.Clamp(angulo, 0.0f, 89.0f);
            m_angulo = m_angulo * Mathf.Deg2Rad;
            m_speedMagnitude = velocidadMovimiento * 10.0f; // Factor de multiplicacion de la velocidad
            m_speedRotation = speedRotation;
            m_newPosition = transform.position;
            // Aims one unit above the given target.
            m_target = target + Vector3.up;
            DetermineRotation(axisRotation);
            
            m_velocityVector.y = m_speedMagnitude * Mathf.Sin(m_angulo);
            m_velocityVector.x = m_speedMagnitude * m_horizontalMultiplier * Mathf.Cos(m_angulo);
            // Only the z part is used in Updating, where it moves the projectile along z at a
            // constant rate.
            m_xyMovement = (m_target - transform.position).normalized * m_speedMagnitude;
            
            // Parabola para la altura: y = vo * t + d
            float t = Vector3.Distance(transform.position, m_target) / m_speedMagnitude;
            float d = m_target.y - transform.position.y;
            // vo holds the distance the starting speed alone covers in t, not a speed.
            float vo = m_speedMagnitude * Mathf.Sin(m_angulo) * t;

            // Solves d = vo + a·t²/2 for a. Example: velocidadMovimiento 1 gives speed 10, and a
            // distance of 20 gives t 2. At 45 degrees vo is about 14.14, so with d 0 the
            // acceleration is about -7.07, which brings y back to the start height at t 2.
            m_aceleracion = (d - vo) * 2.0f / (t * t);

            t = Vector3.Distance(transform.position, m_target) / m_speedMagnitude;
            d = m_target.x - transform.position.x;
            vo = m_speedMagnitude * m_horizontalMultiplier * Mathf.Cos(m_angulo) * t;

            // The same solution for x, so the x gap closes at the same time t.
            m_aceleracionHorizontal = (d - vo) * 2.0f / (t * t);

            if (m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles =
                    ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);
                m_currentTrajectoryParticles.transform.position = transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;
                // The pooled trail particles are parented to the projectile so they move with it.
                m_currentTrajectoryParticles.transform.SetParent(transform);
                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }
            
            if (m_throwSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_throwSound);
            }
            
            m_isLaunched = true;
        }

        public override void Updating()
        {
            if (!m_isLaunched)
            {
                return;
            }
            
            // Velocities are updated before positions, so each frame moves with the new velocity.
            m_velocityVector.y += m_aceleracion * Time.deltaTime;
            m_velocityVector.x += m_aceleracionHorizontal * Time.deltaTime;
            
            m_newPosition.x += m_velocityVector.x * Time.deltaTime;
            m_newPosition.y += m_velocityVector.y * Time.deltaTime;
            m_newPosition.z += m_xyMovement.z * Time.deltaTime;

            if (m_align)
            {
                // Faces along this frame's step, then tips 90 degrees about the local right axis.
                m_directionMovement = (m_newPosition - transform.position).normalized;
                transform.rotation = Quaternion.LookRotation(m_directionMovement);
                transform.Rotate(Vector3.right, 90.0f);
            }
            else
            {
                transform.Rotate(m_axisRotation * m_rotationMultiplier, m_speedRotation * Time.deltaTime);
            }

            transform.position = m_newPosition;

            // Finishes once it falls below -2.5, or, when it is not accelerating downwards, once it
            // reaches the target's height.
            if (transform.position.y < -2.5f ||
                (m_aceleracion >= 0.0f && transform.position.y >= m_target.y))
            {
                FinishProjectile();
            }
        }
    }
}
