/*
 * Flies a grenade forward while m_canHit is set, calling the base CheckHit each frame to raycast
 * from the previous position to the new one. On a hit it spawns a pooled GrenadeExplosion at the
 * contact point, carrying the attacker id. InitializeProjectile takes a pooled GrenadeTrail and
 * points it at this transform. The trail is released both on impact and when m_nonImpactLifetime
 * runs out. While m_canHit is false the grenade does not move, but its lifetime still counts down.
 */
using Velberen.ZPIW.Managers;
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
    public class GrenadeProjectile : Projectile
    {
        #region PublicVariables

        public GameObject m_grenadeExplosion;
        public GrenadeTrail m_grenadeTrail;

        [HideInInspector]
        public int m_attackerId;
        [HideInInspector]
        public bool m_canHit;

        #endregion

        #region PrivateVariables

        private ProjectilesManager m_projectilesManager;
        private GrenadeTrail m_currentGrenadeTrail;

        #endregion


        #region CustomMonoBehaviour

        private void Awake()
        {
            m_projectilesManager = LevelManager.Instance.GetComponent<ProjectilesManager>();
        }

        #endregion


        #region InheritedMethods

        public override void Updating()
        {
            m_steep += Time.deltaTime;
            // Timeout path: e.g. with a 3 s lifetime, the grenade disables itself and releases its
            // trail on the first frame where the accumulated time passes 3, without exploding.
            if(m_steep > m_nonImpactLifetime.Value)
            {
                gameObject.SetActive(false);
                m_currentGrenadeTrail.DisableTrail();
                return;
            }


            if (m_canHit)
            {
                m_lastPosition = transform.position;

                // Movement and the hit check run together, so m_lastPosition and the new position
                // span exactly this frame's step for the ray in CheckHit.
                transform.Translate(0, 0, m_speed.Value * Time.deltaTime);

                CheckHit();
            }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            m_projectilesManager.Register(gameObject);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_projectilesManager.Unregister(gameObject);
        }

        public override void InitializeProjectile(Vector3 shootImpactPoint, bool hasImpact, bool targetIsEnemy, bool hasLifetime)
        {
            base.InitializeProjectile(shootImpactPoint, hasImpact, targetIsEnemy, hasLifetime);
            m_steep = 0;

            // A fresh trail is taken from the pool on every throw; the previous one was released
            // through DisableTrail on impact or timeout.
            m_currentGrenadeTrail = ObjectPoolingManager.Instance.GetObject(m_grenadeTrail.gameObject)
                .GetComponent<GrenadeTrail>();
            m_currentGrenadeTrail.m_projectileToFollow = transform;
            m_currentGrenadeTrail.transform.position = transform.position;
        }


        protected override void Hit(RaycastHit raycastHit)
        {
            // Cleared so that Updating no longer moves the grenade or checks for hits; the caller
            // must set it again before the next throw.
            m_canHit = false;

            m_currentGrenadeTrail.DisableTrail();

            CameraShake.Instance.Shake(0.3f, 0.1f);

            var explosion = ObjectPoolingManager.Instance.GetObject(m_grenadeExplosion);
            explosion.transform.position = raycastHit.point;
            explosion.transform.rotation = Quaternion.identity;

            // The attacker id is set before MakeExplosion because the explosion reads it to pick
            // the vibrating controller and to pass it to the damage call.
            explosion.GetComponent<GrenadeExplosion>().m_attackerId = m_attackerId;
            explosion.GetComponent<GrenadeExplosion>().MakeExplosion();

            gameObject.SetActive(false);
        }


        #endregion
    }
}
