/*
 * Moves a pooled bullet straight along its local forward axis every update, stretching a trail
 * object for a set time and then hiding it. Registration with the level's ProjectilesManager
 * follows the object's enable and disable cycle. Disabling also puts the trail back to the scale
 * captured in Awake, so the next reuse from the pool starts with a short trail. When the shot was
 * initialized with an impact flag, disabling spawns a pooled impact effect at the recorded impact
 * point, choosing the enemy or scenery effect from the target flag.
 */
using UnityEngine;
using PelvaNix;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using Sirenix.OdinInspector;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Entities
{
    public class CommonProjectile : Projectile
    {
        #region PublicVariables

        [FoldoutGroup("Proyectil Comun")]
        public GameObject m_scenarioImpactEffect;
        [FoldoutGroup("Proyectil Comun")]
        public GameObject m_enemyImpactEffect;
        [FoldoutGroup("Proyectil Comun")]
        public FloatReference m_trailDuration;
        [FoldoutGroup("Proyectil Comun")]
        public FloatReference m_maxTrailScale;
        //Elements.
        [FoldoutGroup("Proyectil Comun")]
        public Transform m_projectileTrail;

        #endregion

        #region PrivateVariables

        private ProjectilesManager m_projectilesManager;
        private Vector3 m_originalTrailScale;

        #endregion




        #region CustomMonobehaviour

        private void Awake()
        {
            m_projectilesManager = LevelManager.Instance.GetComponent<ProjectilesManager>();
            // Captured once because Updating keeps enlarging the trail's scale during flight;
            // OnDisable writes this value back for the next pooled use.
            m_originalTrailScale = m_projectileTrail.transform.localScale;
        }

        #endregion


        #region InheritedMethods

        public override void Updating()
        {
            m_lastPosition = transform.position;
            transform.Translate(0, 0, m_speed * Time.deltaTime);

            // m_steep counts seconds since InitializeProjectile reset it to zero; e.g. trail
            // duration 0.2 s and speed 50 make the trail grow about 50 × 0.2 = 10 units along
            // local z before it is hidden.
            m_steep += Time.deltaTime;

            if (m_steep < m_trailDuration.Value)
            {
                // Each frame the trail's z scale grows by the same amount the projectile moved
                // (speed × deltaTime), so its length keeps pace with the flight.
                m_projectileTrail.localScale += Vector3.forward * m_speed.Value * Time.deltaTime;
            }
            else if (m_projectileTrail.gameObject.activeSelf)
            {
                m_projectileTrail.gameObject.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_projectilesManager.Register(gameObject);
            m_projectileTrail.gameObject.SetActive(true);
        }


        private new void OnDisable()
        {
            base.OnDisable();
            m_projectilesManager.Unregister(gameObject);

            m_projectileTrail.transform.localScale = m_originalTrailScale;

          // m_hasImpact comes from InitializeProjectile; the weapons pass false when the target is
          // beyond the max shot distance, so no impact effect appears for those shots.
          if(m_hasImpact)
              {
                InstantiateOnDestroy();
            }
        }

        protected override void Hit(RaycastHit raycastHit)
        {

        }

        #endregion

        #region PrivateMethods

        private void InstantiateOnDestroy()
        {
            GameObject explosion;
            if (m_targetIsEnemy)
            {
                explosion = ObjectPoolingManager.Instance.GetObject(m_enemyImpactEffect);

            }
            else
            {
                explosion = ObjectPoolingManager.Instance.GetObject(m_scenarioImpactEffect);
            }
            explosion.transform.position = m_shootImpactPoint;
        }
        #endregion
    }
}
