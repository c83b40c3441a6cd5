/*
 * A launched projectile that first homes toward the point one unit above a target Transform, then
 * commits to a fast straight line. StartRodajaLaunch sets speed, spin and the initial velocity,
 * attaches trail particles and plays the throw sound. Update acts only while launched and
 * unpaused: it re-aims each frame while following, adds velocity to m_newPosition and spins around
 * the forward axis. Below z 3.6 it aims once at speed 20; below z -20 it detaches the trail,
 * spawns destroy particles at height 0 and deactivates itself.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class RodajaLenador : EnemyProyectile
    {
        public BoolVariable m_gameIsPaused;
        public Transform m_targetMovement;

        bool m_isFollowingTarget = false;

        private float timer;

        public void StartRodajaLaunch(float angulo, float velocidadMovimiento, Transform target, float speedRotation, string axisRotation, bool align)
        {
            m_isLaunched = true;
            m_targetMovement = target;
            m_speedMagnitude = velocidadMovimiento;
            m_speedRotation = speedRotation;

            // Update accumulates movement into this value and copies it to the transform, so it
            // must start at the current position.
            m_newPosition = transform.position;
            timer = -1;
            m_isFollowingTarget = true;

            m_target = target.position + Vector3.up;
            // A target 10 units away with speed 5 gives a velocity of length 5 pointing at it.
            m_velocityVector = (m_target - transform.position).normalized * m_speedMagnitude;

            if (m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles = PelvaNix.ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);
                m_currentTrajectoryParticles.transform.position = transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;
                m_currentTrajectoryParticles.transform.SetParent(transform);
                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }

            if (m_throwSound != null)
            {
                Velberen.Plugins.Utils.AudioManager.Instance.PlayOneShot(this, m_throwSound, false, null);
            }
        }

        private void Update()
        {
            if (m_isLaunched)
            {
                if (!m_gameIsPaused.Value)
                {
                    if (m_isFollowingTarget)
                    {
                        // Recomputed every frame, so the projectile curves after a moving target
                        // at constant speed m_speedMagnitude.
                        m_velocityVector = (m_targetMovement.position + Vector3.up - transform.position).normalized * m_speedMagnitude;
                    }
                    else
                    {
                        timer -= Time.deltaTime;
                    }

                    m_newPosition.x += m_velocityVector.x * Time.deltaTime;
                    m_newPosition.y += m_velocityVector.y * Time.deltaTime;
                    m_newPosition.z += m_velocityVector.z * Time.deltaTime;
                    transform.position = m_newPosition;
                    transform.Rotate(Vector3.forward, m_speedRotation * Time.deltaTime);
                    if (transform.position.z < 3.6f && m_isFollowingTarget)
                    {
                        m_isFollowingTarget = false;
                        // Aimed only once here at speed 20; from now on the velocity no longer
                        // changes, so a moving target is not followed.
                        m_velocityVector = (m_targetMovement.position + Vector3.up - transform.position).normalized * 20;
                        timer = 4;
                    }
                    if (transform.position.z < -20)
                    {
                        UnlinkFollowingParticles();
                        if (m_destroyParticles != null)
                        {
                            GameObject particles = PelvaNix.ObjectPoolingManager.Instance.GetObject(m_destroyParticles);
                            // Height is forced to 0 so the effect appears at ground level under
                            // the projectile.
                            particles.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                            particles.transform.rotation = Quaternion.identity;
                        }
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
