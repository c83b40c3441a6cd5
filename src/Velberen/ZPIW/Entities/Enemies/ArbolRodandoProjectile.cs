/*
 * Drives an enemy projectile in two phases. While launched, it follows a gravity-style arc. Once
 * it reaches the ground, it rolls along negative z and deactivates after passing z = -20. Updating
 * does nothing while the shared pause flag is set. Any damageable collider on layer 9 that it
 * touches takes one damage, in either phase.
 */
using PelvaNix;
using UnityEngine;
using Velberen.ZPIW.Managers;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class ArbolRodandoProjectile : EnemyProyectile
    {
        public bool m_isGrounded;
        
        /// <summary>
        /// Makes the throw sound play only on the first launched, unpaused frame.
        /// </summary>
        private bool m_reproducirLanzamiento;

        public BoolVariable m_gameIsPaused;
        
        public override void Updating()
        {
            if(m_gameIsPaused.Value)
            {
                return;
            }

            // Rolling phase: a fixed 9 units per second toward negative z with a
            // 500-degree-per-second spin.
            if(m_isGrounded){

                transform.position += -Vector3.forward * 9f * Time.deltaTime;
                transform.Rotate(m_axisRotation * m_rotationMultiplier, 500f * Time.deltaTime);
                
                if(transform.position.z < -20f)
                {
                    this.gameObject.SetActive(false);
                }
            }

            if (m_isLaunched){
                
                if(!m_reproducirLanzamiento) 
                {
                    m_reproducirLanzamiento = true; 

                    AudioManager.Instance.PlayOneShot(this, m_throwSound);
                }

                // m_aceleracion changes only the vertical velocity each frame; horizontal motion
                // uses the constant m_xyMovement.
                m_velocityVector.y += m_aceleracion * Time.deltaTime;

                m_newPosition.x += m_xyMovement.x * Time.deltaTime;
                m_newPosition.y += m_velocityVector.y * Time.deltaTime;
                m_newPosition.z += m_xyMovement.z * Time.deltaTime;
                

                // Direction is measured from the current transform to the new position before the
                // transform moves.
                m_directionMovement = (m_newPosition - transform.position).normalized;

                transform.Rotate(m_axisRotation * m_rotationMultiplier, 90f * Time.deltaTime);

                transform.position = m_newPosition;

                if(transform.position.y < 0f)
                {   
                    // Landing lifts the projectile to y = 0.3 and switches it to rolling. Because
                    // the grounded branch comes first in Updating, rolling starts on the next
                    // frame.
                    transform.position = new Vector3(
                        transform.position.x,
                        0.3f,
                        transform.position.z
                    );   
                    
                    
                    m_isGrounded = true;
                    m_isLaunched = false;

                    // The shake component is looked up on the main camera's parent.
                    Camera.main.transform.parent.GetComponent<CameraShake>().Shake(0.5f, 0.3f);

                    if(m_impactSound != null)
                    {
                        AudioManager.Instance.PlayOneShot(this, m_impactSound);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the trail particles, spawns pooled destroy particles at ground level under the
        /// projectile, optionally shakes the camera, and then deactivates the projectile.
        /// </summary>
        private void DestroyProjectile()
        {
            UnlinkFollowingParticles();	
		
            if (m_destroyParticles != null)
            {
                var destroyParticles = ObjectPoolingManager.Instance.GetObject(m_destroyParticles);

                destroyParticles.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                destroyParticles.transform.rotation = Quaternion.identity;
            }

            if (m_temblarCamara)
                CameraShake.Instance.Shake(m_duracionTemblor, m_fuerzaTemblor);

            gameObject.SetActive(false);
        }

        public void OnTriggerEnter(Collider collider){
            IDamageable damageable = collider.GetComponent<IDamageable>();

            if(damageable != null && collider.gameObject.layer == 9){
                damageable.TakeDamage(DamageType.Normal, 1);
            }
        }
    }
}
