/*
 * Holds the shared flight state for pooled bullets and grenades. InitializeProjectile records the
 * impact point and flags, aims the projectile at the impact point and, when requested, schedules
 * its return to the pool after a computed lifetime. CheckHit casts a ray along the movement
 * between m_lastPosition and the current position and passes any hit to the Hit method that each
 * subclass implements. Subclasses set m_lastPosition before moving so that this span covers one
 * frame's step.
 */
using UnityEngine;
using PelvaNix;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Entities
{
    public abstract class Projectile : CustomMonoBehaviour
    {
        #region PublicVariables

        [FoldoutGroup("Proyectil")]
        public FloatReference m_speed;
        [FoldoutGroup("Proyectil")]
        public  FloatReference m_nonImpactLifetime;
        [FoldoutGroup("Proyectil")]
        public  LayerMask m_layerMask;

        [HideInInspector]
        public PooledObject m_pooledObject;

        #endregion

        #region PrivateVariables

        protected Vector3 m_lastPosition;
        protected Vector3 m_shootImpactPoint;
        protected Vector3 m_direction;
        protected Ray m_ray = new Ray();
        protected RaycastHit m_raycastHit = new RaycastHit();
        /// <summary>
        /// Elapsed seconds since the last InitializeProjectile; subclasses add deltaTime to it for
        /// trail growth and lifetime checks.
        /// </summary>
        protected float m_steep;
        protected bool m_hasImpact;
        protected bool m_targetIsEnemy;

        #endregion

        protected abstract void Hit(RaycastHit raycastHit);




        #region PublicMethods

        /// <summary>
        /// Aims the projectile at the impact point. With an impact, the lifetime equals travel
        /// time: e.g. 30 units at speed 60 gives 0.5 s, so the pooled object is disabled on
        /// arrival, which is when the bullet subclasses spawn their impact effect in OnDisable.
        /// Without an impact, the fixed non-impact lifetime is used instead.
        /// </summary>
        public virtual void InitializeProjectile(Vector3 shootImpactPoint, bool hasImpact, bool targetIsEnemy, bool hasLifetime)
        {
            m_steep = 0f;
            m_lastPosition = transform.position;
            // Looked up on every initialization; the object needs a PooledObject component
            // whenever hasLifetime is true, because the Destroy call below uses it.
            m_pooledObject = GetComponent<PooledObject>();


            m_shootImpactPoint = shootImpactPoint;
            m_hasImpact = hasImpact;
            m_targetIsEnemy = targetIsEnemy;
            transform.rotation = Quaternion.LookRotation((shootImpactPoint - transform.position).normalized);

            if (hasLifetime)
            {
                var distance = Vector3.Distance(transform.position, shootImpactPoint);
                var timeLifetime = distance / m_speed.Value;
                //For the non-impact type, the disabling time is sent directly.
                if (!m_hasImpact)
                {
                    timeLifetime = m_nonImpactLifetime.Value;
                }
                m_pooledObject.Destroy(gameObject, timeLifetime);
            }

            //Apply is something happened between two frames
            //THIS CAN COST A FRAME JUMP
            CheckHit();
        }

        protected void CheckHit()
        {
            // The ray starts at the previous position and its length is the distance moved, so it
            // only finds colliders crossed during the last step and filtered by m_layerMask.
            m_direction = transform.position - m_lastPosition;
            m_ray = new Ray(m_lastPosition, m_direction.normalized);

            Debug.DrawRay(m_lastPosition, m_direction.normalized, Color.green);

            if (Physics.Raycast(m_ray, out m_raycastHit, m_direction.magnitude, m_layerMask))
            {
              
                    Hit(m_raycastHit);

            }
        }

        #endregion
    }
}
