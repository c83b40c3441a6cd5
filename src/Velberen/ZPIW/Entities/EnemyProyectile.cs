/*
 * Drives a pooled enemy projectile through three phases: idle once enabled, flying on a parabola
 * after StartParabolicLaunch, and optionally lingering as a damage area after FinishProjectile.
 * OnEnable resets per-use state and attaches spawn particles. The launch computes a constant
 * horizontal velocity and a vertical acceleration that bring the projectile to the target point.
 * Each Updating call then advances that motion by Time.deltaTime until the projectile drops below
 * m_offsetAltura. Hits from TakeDamage, player contact in OnTriggerEnter and the height check all
 * end in FinishProjectile. It releases particles and either deactivates the object or switches
 * Updating to the lingering countdown, during which OnTriggerStay keeps hurting the player.
 */
using UnityEngine;
using PelvaNix;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Implementing IDamageable is what routes shots into TakeDamage.
    /// </summary>
    public class EnemyProyectile : CustomMonoBehaviour, IDamageable
    {
        /// <summary>
        /// Launch angle, held in radians after StartParabolicLaunch clamps it to 0–89 degrees.
        /// </summary>
        protected float m_angulo;
        /// <summary>
        /// Unit direction to the target times the scaled speed; Updating reads only its x and z.
        /// </summary>
        protected Vector3 m_xyMovement;
        /// <summary>
        /// Vertical acceleration solved at launch so the height matches the target's when the
        /// horizontal travel ends.
        /// </summary>
        protected float m_aceleracion;
        protected bool m_align;
        protected Vector3 m_directionMovement;
        protected float m_speedMagnitude;
        protected float m_speedRotation;
        /// <summary>
        /// Collider radius captured in Awake and restored when the lingering phase ends, because
        /// that phase enlarges the collider.
        /// </summary>
        protected float m_initialRadius;
        /// <summary>
        /// Seconds left in the lingering phase; UpdatePermanentDamage deactivates the object once
        /// this drops below zero.
        /// </summary>
        protected float m_remainingPermanentDamageLifetime;
        protected SphereCollider m_collider;
        protected Quaternion m_initialRotation;
        protected Vector3 m_target;
        protected Vector3 m_velocityVector;
        /// <summary>
        /// Integrated position written to the transform each Updating call. It is kept separate so
        /// AlignedParabolicRotation can compare it with the previous transform position.
        /// </summary>
        protected Vector3 m_newPosition;
        protected Vector3 m_initialPosition;
        /// <summary>
        /// Gates Updating, TakeDamage and OnTriggerEnter; it is false from OnEnable until a launch
        /// completes.
        /// </summary>
        protected bool m_isLaunched;
        protected Transform m_transform;
        protected Vector3 m_axisRotation;
        protected string m_alignedAxis;
        /// <summary>
        /// +1 or -1; a two-character axis string such as "-x" selects -1.
        /// </summary>
        protected float m_rotationMultiplier;
        /// <summary>
        /// Seconds since launch, accumulated by AlignedParabolicRotation and used as the spin-angle
        /// factor.
        /// </summary>
        protected float m_alignedRotationSteep;
        protected GameObject m_currentTrajectoryParticles;
        protected GameObject m_currentBornParticles;
        protected GameObject m_currentPermanentParticles;
        protected Enemy m_projectileOwner;
        protected EnemyProjectileScaler m_enemyProjectileScaler;
        protected ProjectilesManager m_projectilesManager;
        /// <summary>
        /// True from the moment FinishProjectile enters the lingering phase until
        /// UpdatePermanentDamage deactivates the object.
        /// </summary>
        protected bool m_isOnPermanentDamage;
        protected MeshRenderer m_meshRenderer;
        /// <summary>
        /// m_energy as captured in Awake, so each OnEnable restores it for pooled reuse.
        /// </summary>
        private int m_initialEnergy;

        public bool m_debug;

        /// <summary>
        /// When true, TakeDamage leaves energy unchanged.
        /// </summary>
        public bool m_ignoraDisparos = false;

        /// <summary>
        /// When true, touching the player deals damage without ending the flight.
        /// </summary>
        public bool m_noDestruirAlColisionar = false;

        public bool m_temblarCamara = false;

        public float m_duracionTemblor = 0.7f;

        public float m_fuerzaTemblor = 0.3f;

        /// <summary>
        /// World height below which a flying projectile finishes.
        /// </summary>
        public float m_offsetAltura;

        /// <summary>
        /// Hit points; TakeDamage finishes the projectile once this reaches zero or less.
        /// </summary>
        public int m_energy = 1;

        public GameObject m_bornParticles;

        public GameObject m_destroyParticles;

        public GameObject m_trajectoryParticles;

        public AudioData m_throwSound;

        public AudioData m_impactSound;

        /// <summary>
        /// Enables the lingering phase only when the flight ends by falling below m_offsetAltura,
        /// since the other endings pass byHitPlayer true.
        /// </summary>
        public bool m_havePermanentDamage;

        [ShowIf("m_havePermanentDamage", true)]
        public GameObject m_particulas;

        [ShowIf("m_havePermanentDamage", true)]
        public float m_radioDanyo = 1f;

        [ShowIf("m_havePermanentDamage", true)]
        public float m_tiempoDeVida = 1f;

        /// <summary>
        /// Runs before the first OnEnable, so the captured energy and radius are the inspector
        /// values.
        /// </summary>
        private void Awake()
        {
            m_meshRenderer = GetComponent<MeshRenderer>();
            m_initialEnergy = m_energy;
            m_collider = GetComponent<SphereCollider>();
            if (m_collider != null)
            {
                m_initialRadius = m_collider.radius;
            }
        }

        /// <summary>
        /// Resets per-use state each time the pooled object is activated. The mesh may have been
        /// hidden by a previous lingering phase, and the current local rotation becomes the one
        /// FinishProjectile restores.
        /// </summary>
        protected void OnEnable()
        {
            base.OnEnable();
            if (m_meshRenderer != null)
            {
                m_meshRenderer.enabled = true;
            }
            m_initialRotation = base.transform.localRotation;
            m_initialPosition = base.transform.position;
            m_isLaunched = false;
            m_isOnPermanentDamage = false;
            m_energy = m_initialEnergy;
            // Looked up on every enable; StartParabolicLaunch calls StartProjectileScale on it
            // when present.
            m_enemyProjectileScaler = GetComponent<EnemyProjectileScaler>();
            if (m_bornParticles != null)
            {
                if (m_debug)
                {
                    Debug.Log("Proyectil '" + base.name + "' crea particulas de inicio '" + m_bornParticles.name + "'");
                }
                m_currentBornParticles = ObjectPoolingManager.Instance.GetObject(m_bornParticles);
                // The effect is detached before its scale, position and rotation are set so they
                // act as world values. It is then parented so it follows the projectile until
                // UnlinkFollowingParticles.
                m_currentBornParticles.transform.SetParent(null);
                m_currentBornParticles.transform.localScale = Vector3.one;
                m_currentBornParticles.transform.position = base.transform.position;
                m_currentBornParticles.transform.rotation = Quaternion.identity;
                m_currentBornParticles.transform.SetParent(base.transform);
                m_currentBornParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }
        }

        /// <summary>
        /// Must follow OnEnable: it fills the flight state that Updating reads and sets
        /// m_isLaunched last. Flight time is t = distance / speed, and the vertical acceleration a
        /// comes from dy = vy0·t + a·t²/2. Example: velocidadMovimiento 1 gives speed 10, and
        /// distance 20 gives t = 2. At 45° vy0 ≈ 7.07, so with dy = 0, a = (0 − 14.14)·2 / 4 ≈
        /// −7.07. The height then returns to the target's after 2 s, while x and z cover the
        /// horizontal gap.
        /// </summary>
        public virtual void StartParabolicLaunch(float angulo, float velocidadMovimiento, Vector3 target, float speedRotation, string axisRotation, bool alignDirection, ProjectilesManager projectilesManager, Enemy projectileOwner = null)
        {
            // A manager kept from an earlier use stays; the argument only fills an empty slot, but
            // registration happens on every launch.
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
            m_projectileOwner = projectileOwner;
            if (m_projectileOwner != null)
            {
                // Each launch lowers the attack counter of the owner's current behaviour.
                m_projectileOwner.m_currentBehaviour.m_attackCount--;
            }
            m_align = alignDirection;
            m_angulo = Mathf.Clamp(angulo, 0f, 89f);
            m_angulo *= Mathf.Deg2Rad;
            m_speedMagnitude = velocidadMovimiento * 10f;
            m_speedRotation = speedRotation;
            m_alignedRotationSteep = 0f;
            m_newPosition = base.transform.position;
            // Aims one unit above the given point; every later calculation uses this raised
            // target.
            m_target = target + Vector3.up;
            m_velocityVector.y = m_speedMagnitude * Mathf.Sin(m_angulo);
            m_velocityVector.x = m_speedMagnitude * 2.5f * Mathf.Cos(m_angulo);
            m_xyMovement = (m_target - base.transform.position).normalized * m_speedMagnitude;
            float num = Vector3.Distance(base.transform.position, m_target) / m_speedMagnitude;
            float num2 = m_target.y - base.transform.position.y;
            float num3 = m_speedMagnitude * Mathf.Sin(m_angulo) * num;
            m_aceleracion = (num2 - num3) * 2f / (num * num);
            // Base pose; with alignment, the look rotation toward the target is composed onto it.
            base.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            if (alignDirection)
            {
                m_alignedAxis = axisRotation;
                base.transform.rotation = Quaternion.Euler(-90f, 0f, 0f) * Quaternion.LookRotation(m_target - base.transform.position, Vector3.forward);
            }
            // Called after the rotation is set because SetRotationAxis reads the transform's
            // current axes.
            DetermineRotation(axisRotation);
            if (m_trajectoryParticles != null)
            {
                m_currentTrajectoryParticles = ObjectPoolingManager.Instance.GetObject(m_trajectoryParticles);
                m_currentTrajectoryParticles.transform.SetParent(null);
                m_currentTrajectoryParticles.transform.localScale = Vector3.one;
                m_currentTrajectoryParticles.transform.position = base.transform.position;
                m_currentTrajectoryParticles.transform.rotation = Quaternion.identity;
                m_currentTrajectoryParticles.transform.SetParent(base.transform);
                m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            }
            if (m_throwSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_throwSound, true, base.transform);
            }
            m_isLaunched = true;
        }

        /// <summary>
        /// Empty or null disables spin. A single character picks the axis with multiplier +1. A
        /// longer string uses its second character with multiplier -1, so "-y" spins about the
        /// transform's forward in reverse.
        /// </summary>
        protected void DetermineRotation(string axisRotation)
        {
            if (string.IsNullOrEmpty(axisRotation))
            {
                // Zero speed makes Updating's Rotate turn by zero degrees, and
                // AlignedParabolicRotation skips its spin.
                m_speedRotation = 0f;
                m_axisRotation = Vector3.right;
                return;
            }
            if (axisRotation.Length > 1)
            {
                m_rotationMultiplier = -1f;
                SetRotationAxis(axisRotation[1]);
            }
            else
            {
                m_rotationMultiplier = 1f;
                SetRotationAxis(axisRotation[0]);
            }
        }

        /// <summary>
        /// Maps 'y' to the transform's forward and 'z' to its up, taken as world vectors at call
        /// time; any other character falls back to Vector3.right.
        /// </summary>
        private void SetRotationAxis(char axis)
        {
            switch (axis)
            {
                case 'x':
                    m_axisRotation = base.transform.right;
                    break;
                case 'y':
                    m_axisRotation = base.transform.forward;
                    break;
                case 'z':
                    m_axisRotation = base.transform.up;
                    break;
                default:
                    m_axisRotation = Vector3.right;
                    break;
            }
        }

        /// <summary>
        /// Vertical velocity gains the acceleration first; then the position advances by the
        /// horizontal velocity and the updated vertical velocity. Rotation runs before the position
        /// write because AlignedParabolicRotation measures the step from the old transform position
        /// to m_newPosition.
        /// </summary>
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
            m_velocityVector.y += m_aceleracion * Time.deltaTime;
            m_newPosition.x += m_xyMovement.x * Time.deltaTime;
            m_newPosition.y += m_velocityVector.y * Time.deltaTime;
            m_newPosition.z += m_xyMovement.z * Time.deltaTime;
            if (m_align)
            {
                AlignedParabolicRotation();
            }
            else
            {
                base.transform.Rotate(m_axisRotation * m_rotationMultiplier, m_speedRotation * Time.deltaTime);
            }
            base.transform.position = m_newPosition;
            // Falling below m_offsetAltura calls FinishProjectile with byHitPlayer false, the only
            // path that can start the lingering phase.
            if (base.transform.position.y < m_offsetAltura)
            {
                FinishProjectile();
            }
        }

        /// <summary>
        /// The orientation is rebuilt from the movement direction each call, so spin cannot
        /// accumulate in the rotation itself. It is applied instead as speed times total elapsed
        /// time. Example: at 90 degrees per second, 0.5 s after launch the extra turn is 45
        /// degrees.
        /// </summary>
        private void AlignedParabolicRotation()
        {
            m_alignedRotationSteep += Time.deltaTime;
            m_directionMovement = (m_newPosition - base.transform.position).normalized;
   
            base.transform.rotation = Quaternion.LookRotation(m_directionMovement);
            // Turning 90 degrees about local x points the model's up axis, rather than its
            // forward, along the travel direction.
            base.transform.Rotate(Vector3.right, 90f);

            if (m_speedRotation > 0f)
            {
                // Matches the whole string, so only exactly "x", "y" or "z" select a case;
                // anything else uses the right axis and logs when m_debug is set.
                switch (m_alignedAxis)
                {
                    case "x":
                        base.transform.Rotate(base.transform.right * m_rotationMultiplier, m_speedRotation * m_alignedRotationSteep);
                        break;
                    case "y":
                        base.transform.Rotate(base.transform.forward * m_rotationMultiplier, m_speedRotation * m_alignedRotationSteep);
                        break;
                    case "z":
                        base.transform.Rotate(base.transform.up * m_rotationMultiplier, m_speedRotation * m_alignedRotationSteep);
                        break;
                    default:
                        base.transform.Rotate(base.transform.right * m_rotationMultiplier, m_speedRotation * m_alignedRotationSteep);
                        if (m_debug)
                        {
                            Debug.Log("¡El eje de rotacio no está bien especificado!");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs in place of flight movement while the lingering phase lasts. When the timer passes
        /// zero, it undoes FinishProjectile's changes to the collider and particles before
        /// deactivating.
        /// </summary>
        protected void UpdatePermanentDamage()
        {
            m_remainingPermanentDamageLifetime -= Time.deltaTime;
            if (m_remainingPermanentDamageLifetime < 0f)
            {
                if (m_collider != null)
                {
                    m_collider.radius = m_initialRadius;
                }
                if (m_currentPermanentParticles != null)
                {
                    m_currentPermanentParticles.transform.SetParent(null);
                    DisableParticles(m_currentPermanentParticles);
                }
                base.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ignored while m_ignoraDisparos is set, before launch, or during the lingering phase.
        /// Example: m_energy 1 and amount 1 reach 0, which finishes with byHitPlayer true, so no
        /// lingering phase follows.
        /// </summary>
        public void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
        {
            if (m_ignoraDisparos == false && m_isLaunched && !m_isOnPermanentDamage)
            {
                m_energy -= amount;
                if (m_energy <= 0)
                {
                    FinishProjectile(true);
                }
            }
        }

        /// <summary>
        /// Detaches the trail and spawn effects so they can finish on their own, and clears the
        /// references so a second call does nothing.
        /// </summary>
        public void UnlinkFollowingParticles()
        {
            if (m_currentTrajectoryParticles != null)
            {
                if (m_debug)
                {
                    Debug.Log("Proyectil '" + base.name + "' desactiva particulas de trayectoria '" + m_currentTrajectoryParticles.name + "'");
                }
                m_currentTrajectoryParticles.transform.SetParent(null);
                DisableParticles(m_currentTrajectoryParticles);
                m_currentTrajectoryParticles = null;
            }
            if (m_currentBornParticles != null)
            {
                if (m_debug)
                {
                    Debug.Log("Proyectil '" + base.name + "' desactiva particulas de inicio '" + m_currentBornParticles.name + "'");
                }
                m_currentBornParticles.transform.SetParent(null);
                DisableParticles(m_currentBornParticles);
                m_currentBornParticles = null;
            }
        }

        /// <summary>
        /// Effects that are already inactive are skipped.
        /// </summary>
        private void DisableParticles(GameObject particles)
        {
            if (particles != null && particles.activeSelf)
            {
                particles.GetComponent<ParticleSystemInstance>().DisableParticles();
            }
        }

        /// <summary>
        /// Only launched projectiles hurt the player, and each entry deals 1 normal damage. During
        /// the lingering phase, or with m_noDestruirAlColisionar set, the projectile survives the
        /// contact.
        /// </summary>
        public void OnTriggerEnter(Collider collider)
        {
            if (!m_isLaunched || !(collider.GetComponent<PlayerHealthManager>() != null))
            {
                return;
            }

            PlayerHealthManager component = collider.GetComponent<PlayerHealthManager>();
            component.TakeDamage(DamageType.Normal, 1);
            if (!m_isOnPermanentDamage && !m_noDestruirAlColisionar)
            {
                FinishProjectile(true);
            }
        }

        /// <summary>
        /// Deals 1 damage on each trigger-stay callback while the player is inside the enlarged
        /// collider, but only during the lingering phase.
        /// </summary>
        public void OnTriggerStay(Collider collider)
        {
            if (!m_isOnPermanentDamage || !(collider.GetComponent<PlayerHealthManager>() != null))
            {
                return;
            }
            PlayerHealthManager component = collider.GetComponent<PlayerHealthManager>();
            component.TakeDamage(DamageType.Normal, 1);
        }

        /// <summary>
        /// Unregisters from the manager, spawns the destroy effect at the current position,
        /// releases following particles, plays the impact sound and optional camera shake, and
        /// restores the start rotation. It then deactivates unless m_havePermanentDamage is set and
        /// byHitPlayer is false. In that case the object stays active: it hides its mesh, attaches
        /// the lingering particles, starts the m_tiempoDeVida countdown and grows the collider to
        /// m_radioDanyo so OnTriggerStay covers that area.
        /// </summary>
        public void FinishProjectile(bool byHitPlayer = false)
        {
            
            
            if(m_debug && byHitPlayer)
            {
                
                Debug.Log("Se elimina el proyectil " + this.name);
            }

            

            if (m_projectilesManager != null)
            {
                m_projectilesManager.Unregister(base.gameObject);
            }
            if (m_destroyParticles != null)
            {
                GameObject @object = ObjectPoolingManager.Instance.GetObject(m_destroyParticles);
                @object.transform.SetParent(null);
                @object.transform.position = base.transform.position;
                @object.transform.rotation = Quaternion.identity;
                @object.transform.localScale = Vector3.one;
            }
            UnlinkFollowingParticles();
            if (m_impactSound != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_impactSound, true, base.transform);
            }
            if(m_temblarCamara)
            {
                CameraShake.Instance.Shake(m_duracionTemblor, m_fuerzaTemblor);
            }
            
            base.transform.localRotation = m_initialRotation;
            if (!m_havePermanentDamage || byHitPlayer)
            {
                base.gameObject.SetActive(false);
                return;
            }
            m_isOnPermanentDamage = true;
            if (m_meshRenderer != null)
            {
                m_meshRenderer.enabled = false;
            }
            GameObject gameObject = ObjectPoolingManager.Instance.GetObject(m_particulas);
            gameObject.transform.SetParent(null);
            gameObject.transform.position = base.transform.position;
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.SetParent(base.transform);
            gameObject.GetComponent<ParticleSystemInstance>().m_notDestroy = true;
            m_currentPermanentParticles = gameObject;
            m_remainingPermanentDamageLifetime = m_tiempoDeVida;
            if (m_collider != null)
            {
                m_collider.radius = m_radioDanyo;
            }
        }

        /// <summary>
        /// Editor marker for the raised target point while in flight.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (m_isLaunched)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(m_target, 0.25f);
            }
        }
    }
}
