/*
 * Moves a pooled heavy bullet along its local forward axis and grows several trail objects
 * together for a set time, then hides them all at once. Registration with ProjectilesManager
 * follows enable and disable. Disabling restores each trail's scale from a parallel array filled
 * in Awake. When the shot was initialized with an impact flag, disabling spawns the enemy or
 * scenery impact effect at the stored impact point. Scenery impacts get a small random offset.
 */
using UnityEngine;
using PelvaNix;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Entities
{
    public class HeavyMachinegunProjectile : Projectile
    {
        #region PublicVariables

        [FoldoutGroup("Proyectil Pesado")]
        public GameObject m_scenarioImpactEffect;
        [FoldoutGroup("Proyectil Pesado")]
        public GameObject m_enemyImpactEffect;
        [FoldoutGroup("Proyectil Pesado")]
        public FloatReference m_trailDuration;
        [FoldoutGroup("Proyectil Pesado")]
        public FloatReference m_maxTrailScale;
        //Elements.
        [FoldoutGroup("Proyectil Pesado")]
        public Transform[] m_projectileTrails;

        #endregion

        #region PrivateVariables

        private ProjectilesManager m_projectilesManager;
        private Vector3[] m_originalTrailScales;
        /// <summary>
        /// A single flag covers the whole trail group, so the group is switched off once instead of
        /// checking each trail every frame. OnEnable sets it true and Updating sets it false after
        /// the duration.
        /// </summary>
        private bool m_trailActive;

        #endregion




        #region CustomMonobehaviour

        /// <summary>
        /// This uses m_projectilesManager from Awake; Unity runs an object's Awake before its first
        /// OnEnable, so the manager is set by then.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_projectilesManager.Register(gameObject);
            m_trailActive = true;
            foreach (var trail in m_projectileTrails)
            {
                trail.gameObject.SetActive(true);
            }
        }

        private void Awake()
        {
            m_projectilesManager = LevelManager.Instance.GetComponent<ProjectilesManager>();
            // Index i holds the starting scale of trail i. OnDisable restores the scales by the
            // same index, so m_projectileTrails must keep its length after Awake.
            m_originalTrailScales = new Vector3[m_projectileTrails.Length];
            for (var i = 0; i < m_projectileTrails.Length; i++)
            {
                m_originalTrailScales[i] = m_projectileTrails[i].transform.localScale;
            }
        }

        #endregion


        #region InheritedMethods

        public override void Updating()
        {
            m_lastPosition = transform.position;
            transform.Translate(0, 0, m_speed * Time.deltaTime);

            m_steep += Time.deltaTime;

            // Same timing as the common bullet: e.g. a 0.2 s duration at speed 50 grows every
            // trail by about 10 units of local z scale.
            if (m_steep < m_trailDuration.Value)
            {
                foreach (var trail in m_projectileTrails)
                {
                    trail.localScale += Vector3.forward * m_speed.Value * Time.deltaTime;
                }
            }
            else if (m_trailActive)
            {
                m_trailActive = false;
                foreach (var trail in m_projectileTrails)
                {
                    trail.gameObject.SetActive(false);
                }
            }
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            m_projectilesManager.Unregister(gameObject);

            // Restores each trail to its Awake scale so the next pooled flight starts with short
            // trails.
            for (var i = 0; i < m_projectileTrails.Length; i++)
            {
                m_projectileTrails[i].transform.localScale = m_originalTrailScales[i];
            }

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
                explosion.transform.position = m_shootImpactPoint;
            }
            else
            {
                explosion = ObjectPoolingManager.Instance.GetObject(m_scenarioImpactEffect);
                // Adds up to 0.01 on x and y, e.g. impact (2, 1, 5) may become (2.004, 1.009, 5),
                // so effects from repeated hits at one point do not sit exactly on top of each
                // other.
                explosion.transform.position = m_shootImpactPoint + 
                    new Vector3(Random.Range(0f, 0.01f), Random.Range(0f, 0.01f), 0);
            }
        }
        #endregion
    }
}
