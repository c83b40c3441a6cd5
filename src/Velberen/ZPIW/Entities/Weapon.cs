/*
 * Base class for player weapons, with subclasses supplying the firing itself through DoShoot.
 * OnEnable makes the weapon the shared current weapon and publishes its crosshair. Start sets the
 * fire interval, picks the ammo set by player number and resolves the layer masks. Each accepted
 * Shoot call then runs DoShoot, followed by damage resolution. That step reads the shared impact
 * hit, then casts again against the enemy and destructible layers to decide which one is actually
 * struck.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Data;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public abstract class Weapon : MonoBehaviour
    {
        public WeaponStats                  m_stats;
        [SerializeField]
        protected CurrentWeapon             m_currentWeapon;
        [SerializeField]
        protected CurrentShootImpactHit     m_shootImpactHit;
        [SerializeField]
        protected SpriteVariable            m_currentCrosshairSprite;

        public Transform                    m_shootOrigin;
        public GameEvent                    m_playerShootEvent;
        public GameEvent                    m_forcePlayerWeaponChange;

        [HideInInspector]
        public bool                         m_isPlayingShootingVibrationEffects;


        protected Ammo                      m_ammo;
        protected bool                      m_isShooting;

        /// <summary>
        /// These masks are filled in Start, and GetTarget casts with them, so Start has to run
        /// before any damage is resolved.
        /// </summary>
        int                                 m_actorsMask;
        int                                 m_destructiblesMask;

        bool                                m_enemyFoundInRaycast;

        /// <summary>
        /// This holds the time of the last accepted shot. Because it starts at 0, the first shot is
        /// accepted as soon as Time.time exceeds one interval.
        /// </summary>
        float                               m_beforeTime;
        float                               m_timeStep;

        protected abstract void DoShoot();

        protected virtual void OnEnable()
        {
            m_currentWeapon.m_weapon = this;
            m_currentCrosshairSprite.Value = m_stats.m_crosshairSprite;
        }

        protected virtual void Start()
        {
            m_beforeTime = 0;
            // Seconds between shots, e.g. 4 shots per second gives 0.25.
            m_timeStep = 1f / m_stats.m_shotsPerSecond;

            // A player number below 1 uses player 1's ammo, and any other number uses player 2's.
            if (m_currentWeapon.m_playerNumber.Value < 1)
            {
                m_ammo = m_stats.m_ammoPlayer1;
            }
            else
            {
                m_ammo = m_stats.m_ammoPlayer2;
            }

            m_actorsMask = LayerMask.GetMask("Enemies");
            m_destructiblesMask = LayerMask.GetMask("DestructibleEnvironment");
        }

        public void Shoot()
        {
            // The event is raised on every call, even when the shot is then rejected by the rate
            // limit or by empty ammo.
            m_playerShootEvent.Raise();

            // For example, with 4 shots per second and a last shot at 10.0, the next shot is
            // accepted only once Time.time is past 10.25. The comparison is strict.
            if (Time.time > (m_beforeTime + m_timeStep))
            {
                if (m_ammo.CheckAmmo())
                {
                    // Disparo iniciado.
                    if (!m_isShooting)
                    {
                        AudioManager.Instance.PlayOneShot(this, m_stats.m_clipFirstShot);
                        m_isShooting = true;
                    }

                    DoShoot();
                    TryTakeDamage();
                    m_beforeTime = Time.time;
                }
                else
                {
                    // When ammo runs out, the burst is ended and a weapon change is requested
                    // instead of firing.
                    StopShooting();
                    m_forcePlayerWeaponChange.Raise();
                }
            }
        }

        protected virtual void TryTakeDamage()
        {
            // An empty collider in the stored hit means nothing was struck, so no damage is done.
            if (m_shootImpactHit.Hit.collider == null)
            {
                return;
            }

            // The stored hit only decides whether damage is attempted at all. The target itself
            // comes from GetTarget's own casts, which can land on a different object.
            var damageable = m_shootImpactHit.Hit.collider.transform.GetComponent<IDamageable>();
            if (damageable != null)
            {
                DoTakeDamage();
            }
        }

        IDamageable GetTarget()
        {
            RaycastHit enemyHit = new RaycastHit();
            RaycastHit destructibleHit = new RaycastHit();

            bool enemyHitted;
            bool destructibleHitted;
            // There are two separate casts, each with unlimited range, so that an enemy hit and a
            // destructible hit can be compared by distance.
            if (!m_stats.m_isSphereCast)
            {
                enemyHitted = Physics.Raycast(m_shootImpactHit.Ray, out enemyHit, Mathf.Infinity, m_actorsMask);
                destructibleHitted = Physics.Raycast(m_shootImpactHit.Ray, out destructibleHit, Mathf.Infinity, m_destructiblesMask);
            }
            else
            {
                enemyHitted = Physics.SphereCast(m_shootImpactHit.Ray, m_stats.m_radius, out enemyHit, Mathf.Infinity, m_actorsMask);
                destructibleHitted = Physics.SphereCast(m_shootImpactHit.Ray, m_stats.m_radius, out destructibleHit, Mathf.Infinity, m_destructiblesMask);
            }
            IDamageable target = null;
            if (enemyHitted && !destructibleHitted)
            {
                target = enemyHit.transform.GetComponent<IDamageable>();
            }
            else if (destructibleHitted && !enemyHitted)
            {
                target = destructibleHit.transform.GetComponent<IDamageable>();
            }
            else if (enemyHitted && destructibleHitted)
            {
                // If the object on the destructible layer has no DestructibleElement, it is
                // damaged only when it is at least as close as the enemy and is itself damageable.
                // Otherwise the enemy is returned.
                if (destructibleHit.transform.GetComponent<DestructibleElement>() == null)
                {
                    // Si el que esta creado por debajo del indestructible (por ejemplo un suelo de los que mutan la escena) que no tenga un DestructibleElement no puede reventarse
                    if (destructibleHit.distance <= enemyHit.distance && destructibleHit.transform.GetComponent<IDamageable>() != null)
                    {
                        return destructibleHit.transform.GetComponent<IDamageable>();
                    }

                    return enemyHit.transform.GetComponent<IDamageable>();
                }

                // Si está más cerca el enemigo o el elemento destructible es perforable, impacta al enemigo
                if (enemyHit.distance < destructibleHit.distance || destructibleHit.transform.GetComponent<DestructibleElement>().m_parameters.m_perforable)
                {
                    target = enemyHit.transform.GetComponent<IDamageable>();
                }
                //Impacto con el elemento destructible
                else if (!destructibleHit.transform.GetComponent<DestructibleElement>().m_parameters.m_ignoraBalas)
                {
                    target = destructibleHit.transform.GetComponent<IDamageable>();
                }
            }

            return target;
        }

        void DoTakeDamage()
        {
            IDamageable target = GetTarget();
            if (target != null)
            {
                // The player number is passed along so the damage is credited to the shooter.
                target.TakeDamage(m_stats.m_damageType, m_stats.m_damagePerImpact, m_stats.m_pushAmount, m_currentWeapon.m_playerNumber.Value);
            }
        }

        public virtual void StopShooting()
        {
            // This only acts during a burst: it stops the cyclic clip and plays the last-shot
            // clip, so repeated calls play that clip once.
            if (m_isShooting)
            {
                m_isShooting = false;
                AudioManager.Instance.Stop(this, m_stats.m_clipCyclicShot);
                AudioManager.Instance.Play(this, m_stats.m_clipLastShot);
            }
        }

        #region DEBUG
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Editor gizmo marking the shoot origin.
            Gizmos.DrawWireSphere(m_shootOrigin.position, 0.05f);
        }
        #endregion
    }
}
