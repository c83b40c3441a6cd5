/*
 * Moves an enemy projectile along a circular or elliptical arc around the midpoint between its
 * launch point and its target, instead of a parabola. StartParabolicLaunch registers the
 * projectile with the projectiles manager, computes the arc's centre, radius and starting angle,
 * and attaches pooled trail particles. Updating then advances the angle each frame and finishes
 * the projectile once a fixed sweep is complete, lowering the owner's attack count. If it touches
 * a vulnerable player collider on layer 9, it deals one damage and finishes early.
 */
using UnityEngine;
using Velberen.ZPIW.Managers;
using PelvaNix;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{   
    public class BoomerangEnemyProjectile : EnemyProyectile
    {
        /// <summary>
        /// Scales only the x component of the path, so any value other than 1 stretches the circle
        /// into an ellipse.
        /// </summary>
        public float m_trajectoryRadius = 1.0f;
        private float m_currentAngle;
        /// <summary>
        /// Angle at which the flight ends: the start angle plus speed magnitude times 2.15 radians.
        /// For example, a speed magnitude of 3 sweeps 6.45 radians, just over one full turn.
        /// </summary>
        private float m_maxAngle;

        /// <summary>
        /// Half the launch-to-target distance, used as the path's radius.
        /// </summary>
        private float m_targetDistance;
    
        private Vector3 m_centerOfTrajectory;
    
        public override void StartParabolicLaunch(float angulo, float velocidadMovimiento, Vector3 target, float speedRotation, string axisRotation, bool alignDirection, ProjectilesManager projectilesManager, Enemy projectileOwner = null){

            if(m_projectilesManager == null)
            {
                m_projectilesManager = projectilesManager;
            }

            if(m_projectilesManager != null)
            {
                m_projectilesManager.Register(this.gameObject);
            }

            if(m_enemyProjectileScaler != null)
                m_enemyProjectileScaler.StartProjectileScale();

            m_projectileOwner = projectileOwner;
		
            m_align = alignDirection;

            m_angulo = 0;
            m_angulo *= Mathf.Deg2Rad;

            // Triple the given speed serves both as the angular speed, in radians per second, and
            // as the factor for the total sweep.
            this.m_speedMagnitude = velocidadMovimiento * 3;
            m_speedRotation = speedRotation;

            m_newPosition = this.transform.position;

            this.m_target = target + Vector3.up;

            m_velocityVector = (m_target - this.transform.position).normalized * m_speedMagnitude;

            // Half the vector to the target; adding it to the launch position gives the midpoint
            // that serves as the orbit centre.
            Vector3 center = (m_target - this.transform.position) * 0.5f;

            m_targetDistance = center.magnitude;

            m_centerOfTrajectory = this.transform.position + center;

            // The centre is placed at y = 0 while m_newPosition keeps the launch height and
            // Updating never changes its y, so the projectile flies level at the height it was
            // launched from.
            m_centerOfTrajectory.y = 0;

            if(m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles = ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);

                m_currentTrajectoryParticles.transform.position = this.transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;

                m_currentTrajectoryParticles.transform.SetParent(this.transform);

                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }

            if(m_throwSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_throwSound);
            }

            transform.rotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
            if (alignDirection)
                transform.rotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f) * Quaternion.LookRotation(m_target - this.transform.position, Vector3.forward);

            DetermineRotation(axisRotation);
            m_isLaunched = true;            

            // Atan2 of (x, z) matches the Sin-for-x, Cos-for-z path in Updating, so when
            // m_trajectoryRadius is 1 the path starts exactly at the launch position.
            this.m_currentAngle = Mathf.Atan2(transform.position.x - m_centerOfTrajectory.x, 
                                transform.position.z - m_centerOfTrajectory.z);

            m_maxAngle = m_currentAngle + this.m_speedMagnitude * 2.15f;

            if(m_debug)
                Debug.Log(this.name + " > initialAngle: " + m_currentAngle);
        }

        public override void Updating(){
            
            if (!m_isLaunched)
                return;
                
            m_currentAngle += Time.deltaTime * m_speedMagnitude;
	   

            // Position is recomputed from the angle each frame rather than integrated, so the path
            // stays on the curve whatever the frame rate.
            m_newPosition.x = Mathf.Sin(m_currentAngle) * m_targetDistance * m_trajectoryRadius;
            m_newPosition.z = Mathf.Cos(m_currentAngle) * m_targetDistance;

            this.transform.position = m_newPosition + m_centerOfTrajectory;
            transform.Rotate(m_axisRotation * m_rotationMultiplier, m_speedRotation * Time.deltaTime);

            if(m_debug)
                Debug.Log(this.name + " > currentAngle: " + m_currentAngle);
            
            if(m_currentAngle >= m_maxAngle)
		    {
                if(m_debug)
                    Debug.Log(this.name + " ha superado sus grados máximos"); 

                // Only a completed sweep lowers the owner's attack count; finishing on a player
                // hit skips this.
                if(m_projectileOwner != null)
                    m_projectileOwner.m_currentBehaviour.m_attackCount--;

                FinishProjectile(false); 
            }
        }

        public void OnTriggerEnter(Collider collider){
            PlayerHealthManager phm = collider.GetComponent<PlayerHealthManager>();

            // Damages only colliders that have a PlayerHealthManager, are on layer 9 and are
            // currently vulnerable.
            if(phm != null && collider.gameObject.layer == 9 && phm.m_vulnerable){
                phm.TakeDamage(DamageType.Normal, 1);
                FinishProjectile(false);
            }
        }
    }
}
