/*
 * Variant of the enemy projectile that flies in a straight line at constant velocity instead of a
 * parabola. Its launch reuses the base's manager registration, axis parsing and particle setup.
 * Velocity is the unit direction times the raw speed, without the base's factor of ten. Updating
 * moves by that velocity each call and finishes when the projectile drops below m_offsetAltura or
 * passes z -20. After that, the base's lingering-damage logic applies unchanged.
 */
using UnityEngine;
using PelvaNix;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Entities
{
    public class LinearEnemyProjectile : EnemyProyectile
    {
        public override void StartParabolicLaunch(float angulo, float velocidadMovimiento, Vector3 target, float speedRotation, string axisRotation, bool alignDirection, ProjectilesManager projectilesManager, Enemy projectileOwner = null)
        {
            if (m_projectilesManager == null)
            {
                m_projectilesManager = projectilesManager;
            }
            if (m_projectilesManager != null)
            {
                m_projectilesManager.Register(base.gameObject);
            }
            if (m_enemyProjectileScaler != null)
            {
                m_enemyProjectileScaler.StartProjectileScale();
            }
            m_speedMagnitude = velocidadMovimiento;
            m_speedRotation = speedRotation;
            m_newPosition = base.transform.position;
            m_target = target + Vector3.up;
            // Example: speed 5 with the raised target 10 units straight ahead along z gives
            // velocity (0, 0, 5), reaching it in 2 s.
            m_velocityVector = (m_target - base.transform.position).normalized * m_speedMagnitude;
            if (m_debug)
            {
                Debug.Log(base.name + " tiene su target en " + m_target);
            }
            base.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            if (alignDirection)
            {
                Vector3 vector = m_target - base.transform.position;
                // Crossing with left gives a forward perpendicular to the travel direction;
                // passing the direction as the up hint then points the model's up axis along the
                // flight.
                Vector3 vector2 = Vector3.Cross(vector, Vector3.left);
                base.transform.rotation = Quaternion.LookRotation(vector2, vector);
                if (m_debug)
                {
                    Debug.Log(base.name + " se alinea con su trayectoria");
                }
            }
            DetermineRotation(axisRotation);
            if (m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles = ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);
                m_currentTrajectoryParticles.transform.position = base.transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;
                m_currentTrajectoryParticles.transform.SetParent(base.transform);
                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }
            if (m_throwSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_throwSound, false);
            }
            m_isLaunched = true;
        }

        public override void Updating()
        {
            if (!m_isLaunched)
            {
                return;
            }
            if (m_isOnPermanentDamage)
            {
                UpdatePermanentDamage();
                return;
            }
            m_newPosition.x += m_velocityVector.x * Time.deltaTime;
            m_newPosition.y += m_velocityVector.y * Time.deltaTime;
            m_newPosition.z += m_velocityVector.z * Time.deltaTime;
            base.transform.position = m_newPosition;
            base.transform.Rotate(m_axisRotation * m_rotationMultiplier, m_speedRotation * Time.deltaTime);
            // Either exit calls FinishProjectile with byHitPlayer false, so a projectile with
            // m_havePermanentDamage lingers where it stopped.
            if (base.transform.position.y < m_offsetAltura || base.transform.position.z < -20)
            {
                FinishProjectile();
            }
        }
    }
}
