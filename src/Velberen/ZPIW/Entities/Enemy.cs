/*
 * Runs one enemy from spawn to removal, with its settings read from an EnemyData asset. Awake and
 * OnEnable set up immunity, facing, birth effects, shadow, props and ammo, then start InitIA.
 * InitIA and StartBehaviour activate an external state object, and Updating hands that object each
 * tick through UpdateState and UpdateAttack. Attacks go StartAttack, Attack, then StopAttack, or
 * AbortAttack to cut one short. A death goes BeginDie, KillEnemy, DisableEnemy, then DestroyDelay,
 * which fades the meshes and destroys the object. Almost every timed wait uses
 * WaitForSecondsWithPause, which counts time only while the shared m_isPause flag is false.
 */
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using System.Collections;
using System.Collections.Generic;
using PelvaNix;
using PelvaNix.Managers;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using PelvaNix.VibrationManager;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Most fields are public so that state classes, spawners and collision volumes can read and
    /// set the same flags the coroutines here depend on.
    /// </summary>
    public class Enemy : CustomMonoBehaviour
    {
        public bool m_debug = false;
        /// <summary>
        /// When true, Attack stops the AI, sets IsParado and makes the enemy face the player.
        /// DoRotation then aims at the player chosen by GetTargetPlayerPosition for as long as the
        /// attack lasts.
        /// </summary>
        public bool m_stopOnAttack = true;
        /// <summary>
        /// When true, GoAway and KillEnemy do not raise m_enemyDestroyedEvent.
        /// </summary>
        public bool m_ignoreEnemycounter = false;
        /// <summary>
        /// When true, KillEnemy disables the enemy but never starts DestroyDelay, so the GameObject
        /// stays in the scene.
        /// </summary>
        public bool m_dontDestroyAtDeath = false;
        /// <summary>
        /// When true, the enemy neither registers nor unregisters with the destructible element
        /// named by m_generador.m_desactivador.
        /// </summary>
        public bool m_ignoreActivatorRegister = false;
        public EnemyData m_data;
        /// <summary>
        /// Y angle in degrees that Awake applies before any LookAt at the player.
        /// </summary>
        public float m_initialDegreesOffset = 180f;
        /// <summary>
        /// Shake moves the enemy back and forth by m_shakeForce units until m_shakeDuration seconds
        /// of unpaused time have passed.
        /// </summary>
        protected float m_shakeDuration = 0.15f;
        protected float m_shakeForce = 0.06f;
        /// <summary>
        /// Delay used by WaitToDissapear before it starts DestroyDelay.
        /// </summary>
        protected float m_timeToWaitToDissapear = 0.5f;
        /// <summary>
        /// Degrees per second, converted to radians before the call to RotateStepToPoint; 360
        /// allows one full turn per second.
        /// </summary>
        [HideInInspector]public float m_rotationSpeed = 360;
        [HideInInspector]public float m_eventSpeed = 2f;
 
        public GameEvent m_enemyDeathEvent;
        /// <summary>
        /// Raised at most once per enemy, by GoAway or by KillEnemy, because both end in
        /// DisableEnemy, which sets m_isDead.
        /// </summary>
        public GameEvent m_enemyDestroyedEvent;
        [HideInInspector]public Animator m_animator;
        public GameObject m_burningParticles;
        public GameObject m_birthParticles;
        public GameObject m_deathParticles;
        public GameObject m_attackProp;
        public GameObject m_legsMesh;
        public GameObject[] m_props;
        /// <summary>
        /// Initialized in OnEnable. It follows m_targetTransformToShadow, or else the first
        /// collider whose name contains "cuerpo".
        /// </summary>
        public EnemyShadow m_shadow;
        public Transform m_targetTransformToShadow;
        /// <summary>
        /// Rolled against its own probability in SpawnItem when the enemy dies.
        /// </summary>
        public Item m_itemToSpawn;
        public EnemyState m_lastState;
        /// <summary>
        /// Receives this enemy in its InitializeState, UpdateState, UpdateAttack, ResumeState and
        /// FinishState calls. InitIA does not start a behaviour while it is null.
        /// </summary>
        public EnemyState m_currentState;
        
        /// <summary>
        /// Set only by DisableEnemy. InitIA, StartBehaviour, GoAway, KillEnemy and MeleeAttack all
        /// check it and stop early once it is true.
        /// </summary>
        [HideInInspector]public bool m_isDead;
        [HideInInspector]public bool m_loopingSpawner;
        [HideInInspector]public bool m_puedeEsquivar;
        [HideInInspector]public bool m_estaEsquivando;
        [HideInInspector]public bool m_isCoveringAttacks;
        /// <summary>
        /// Set first thing in BeginDie. It blocks a second death, stops Updating from driving the
        /// state, and keeps StopAttack from turning the AI back on.
        /// </summary>
        [HideInInspector]public bool m_haveBeginDie;
        [HideInInspector]public bool m_isBurning;
        [HideInInspector]public bool m_isShaking;
        [HideInInspector]public bool m_isAiActive;
        /// <summary>
        /// True from Awake until DisableInmunity finishes. When EnemyData marks the enemy
        /// invencible, that coroutine is never started, so the enemy stays immune.
        /// </summary>
        [HideInInspector]public bool m_isInmune;
        [HideInInspector]public bool m_isGoingAway;
        [HideInInspector]public bool m_isReturningToPosition;
        [HideInInspector]public bool m_lastAttackPermission;

        [HideInInspector]public bool m_isApproachingTarget;
        [HideInInspector]public bool m_isWaiting;
        [HideInInspector]public bool m_isCharging;
        [HideInInspector]public bool m_hasCharged;
        [HideInInspector]public bool m_canCharge;
        [HideInInspector]public bool m_chargesToExplosion;
        [HideInInspector]public bool m_isAttacking;
        [HideInInspector]public bool m_isMeleeAttacking;
        [HideInInspector]public bool m_hasProjectileInHand;
            
        [HideInInspector]public bool m_isAgarrando;
        [HideInInspector]public bool m_fadeAtDeath;
        [HideInInspector]public bool m_canAttack;
        [HideInInspector]public bool m_mirarAlJugador;
        [HideInInspector]public bool m_mirarEnDireccion;
        [HideInInspector]public bool m_outsideLeft;
        [HideInInspector]public bool m_outsideRight;
        [HideInInspector]public bool m_canBeUsedAsShield;

        [HideInInspector]public bool m_vaAgarrar;
        [HideInInspector]public bool m_isPursuingPlayer;
        
        /// <summary>
        /// Dodges left. CanRecieveDamage lowers it and clears m_puedeEsquivar when it reaches 0.
        /// </summary>
        [HideInInspector]public int m_numeroDeEsquivas;
        /// <summary>
        /// Dodge animation index. Esquiva moves it between 0 and 1 after each dodge.
        /// </summary>
        [HideInInspector]public int m_indiceEsquivas;
        /// <summary>
        /// -1 means no limit. Attack only lowers positive values, and StartAttack refuses to attack
        /// only at exactly 0.
        /// </summary>
        [HideInInspector]public int m_currentProjectileAmmo;

        [HideInInspector]public int m_currentTrajectoryDirection;
        [HideInInspector]public float m_currentTrajectoryAngle;
        [HideInInspector]public float m_currentChargeSteep;
        /// <summary>
        /// Drawn by InitializeTimerAttack. It is read by the state object, not here.
        /// </summary>
        [HideInInspector]public float m_currentTimeToAttack;

        [HideInInspector]public Vector3 m_initialPosition;
        [HideInInspector]public Vector3 m_lastAttackPosition;
        [HideInInspector]public Vector3 m_targetMovement = Vector3.zero;
        [HideInInspector]public Vector3 m_targetRotation;
        
        [HideInInspector]public ZombieIA m_currentIaData;
        [HideInInspector]public ZombieIABehaviour m_currentBehaviour;

        [HideInInspector]public Transform m_transform;
        [HideInInspector]public Transform m_mainPlayerTransform;
        [HideInInspector]public Transform m_secondaryPlayerTransform;
        
        [HideInInspector]public GameObject m_currentProp;
        [HideInInspector]public GameObject m_currentRunningParticles;
        [HideInInspector]public GameObject m_currentAttackParticles;

        [HideInInspector]public AttackCoverComponent m_attackCoverComponent;
        [HideInInspector]public DestructibleElementManager m_destructibleElementsManager;
        [HideInInspector]public ProjectilesManager m_projectilesManager;
        [HideInInspector]public SpawnerInstance m_generador;
        [HideInInspector]public EnemySpawner m_enemySpawner;
        /// <summary>
        /// Shared list of live enemies. RemoveFromCurrentEnemies takes this enemy out just before
        /// it is destroyed.
        /// </summary>
        [HideInInspector]public List<Enemy> m_currentEnemies;
        /// <summary>
        /// Updating does nothing while this is true, unless the data sets m_actualizaEnCinematicas.
        /// </summary>
        public BoolReference m_inCinematicMode;
        /// <summary>
        /// While true, PauseRoutine and Shake stop counting time, and FadeMeshes pauses new tweens
        /// straight away.
        /// </summary>
        public BoolReference m_isPause;

        public Collider[] m_colliders;
        public Renderer[] m_additionalPartsToFade;
        /// <summary>
        /// Attacker id recorded by TryStartBurning. Burn passes it to every damage tick so the burn
        /// damage is credited to that attacker.
        /// </summary>
        protected int m_lastBurningAttackerId;

        /// <summary>
        /// Seconds taken from weapon frame numbers at 30 frames per second (frame 15 becomes 0.5
        /// s). Set in StartBehaviour and read by Attack.
        /// </summary>
        protected float m_tiempoSacarProp, m_tiempoLanzarProp, m_tiempoApuntando;
        /// <summary>
        /// Time still to wait in the pick-up and launch phases of Attack.
        /// </summary>
        protected float m_currentWaitingTimeAfterAttack;
        protected float m_currentWaitingTimeToPickProp;

        /// <summary>
        /// Position from the previous Updating call. DoRotation reads it before Updating overwrites
        /// it, so the difference is the movement since that call.
        /// </summary>
        protected Vector3 m_lastPosition;
        protected Vector3 m_currentDirection;
        
        /// <summary>
        /// Kept so that AbortAttack and StopBurning can stop these exact coroutines.
        /// </summary>
        protected Coroutine m_currentAttackCoroutine;
        protected Coroutine m_currentBurningCoroutine;

        /// <summary>
        /// Pooled copy of the attack prop that sits in the hand and gets thrown. The original prop
        /// is kept only as a template.
        /// </summary>
        protected GameObject m_tempProp;
        protected GameObject m_currentBurningParticles;

        /// <summary>
        /// Copied from the legs renderer in Awake. FadeMeshes tweens or snaps their alpha.
        /// </summary>
        protected Material[] m_legsMaterials;
        /// <summary>
        /// Every fade tween FadeMeshes creates is stored here, so PauseTweens and ResumeTweens can
        /// reach all of them.
        /// </summary>
        protected List<Tween> m_fadeTweens;

        protected EnemyProjectileLauncher m_enemyProjectileLauncher;
        public bool IsDead
        {
            get => m_isDead;
            set => m_isDead = value;
        }

        /// <summary>
        /// Unity runs Awake before OnEnable on the same object, so everything set here, such as
        /// m_canAttack and m_animator, is ready when OnEnable calls FindProp.
        /// </summary>
        protected void Awake()
        {
            if (m_debug) Debug.Log(name + " DESPIERTA");
            
            m_isDead = false;
            m_isBurning = false;
            m_fadeAtDeath = true;
            m_isShaking = false;
            m_canBeUsedAsShield = true;
            m_fadeTweens = new List<Tween>();

            transform.rotation = Quaternion.Euler(0, m_initialDegreesOffset, 0);
            // Copies the facing and attack flags from the first behaviour early, before InitIA
            // builds the real behaviour object.
            if (m_data.m_ia.m_behaviours != null && m_data.m_ia.m_behaviours.Length > 0)
            {
                m_canAttack = m_data.m_ia.m_behaviours[0].m_canAttack;
                m_mirarAlJugador = m_data.m_ia.m_behaviours[0].m_mirarAlJugador;
                m_mirarEnDireccion = m_data.m_ia.m_behaviours[0].m_mirarEnDireccion;
            }
                
            // Dodging is possible only when the data gives a positive dodge count, for example 2.
            m_puedeEsquivar = m_data.m_ia.m_numeroDeEsquivas > 0;
            if (m_puedeEsquivar)
            {
                m_numeroDeEsquivas = m_data.m_ia.m_numeroDeEsquivas;
            }

            m_animator = GetComponent<Animator>();
            // Players must be found before the optional LookAt below. m_transform is cached after
            // this call, so it is not yet set while SetPlayerTransform runs.
            SetPlayerTransform();
            m_transform = transform;

            // Pick-up durations under 0.01 s count as "no pick-up". SetTemporalProp later reads
            // this bool to decide whether a new prop starts visible.
            m_animator.SetBool("DontPickUpProjectile", m_data.m_animations.m_pickProjectileDuration < 0.01);
            m_isInmune = true;

            if (m_data.m_ia.m_mirarAlJugadorAlNacer && m_mainPlayerTransform != null)
            {
                // Uses the enemy's own height as the target height, so the enemy only turns about
                // the Y axis.
                m_transform.LookAt(new Vector3(m_mainPlayerTransform.position.x, transform.position.y, m_mainPlayerTransform.position.z));
            }

            if (m_legsMesh != null)
            {
                m_legsMaterials = m_legsMesh.GetComponent<Renderer>().materials;
            }
            if (!m_data.m_invencible)
            {
                StartCoroutine(DisableInmunity(m_data.m_ia.m_tiempoInicialDeInmunidad));
            }
            // The IA starts right away, or after the length of whatever state animator layer 0 is
            // in at Awake.
            if (m_data.m_ia.m_iniciarIaInmediatamente)
            {
                StartCoroutine(InitIA());
            }
            else
            {
                StartCoroutine(InitIA(m_animator.GetCurrentAnimatorStateInfo(0).length));
            }

            // Fetched last. OnEnable calls InitializeCover on it when it exists.
            m_attackCoverComponent = GetComponent<AttackCoverComponent>();
        }

        protected void OnEnable()
        {
            base.OnEnable();
            
            // Plays only when an AudioManager instance exists. Death and reappear sounds, by
            // contrast, assume one exists.
            if (m_data.m_sounds.m_sonidoAlNacer != null && AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_data.m_sounds.m_sonidoAlNacer, true, transform, Vector3.up * 0.5f);
            }

            if (m_birthParticles != null)
            {
                // Pooled birth effect, set not to loop so that it ends by itself.
                GameObject particles = ObjectPoolingManager.Instance.GetObject(m_birthParticles, true);
                particles.transform.position = transform.position;
                particles.GetComponent<ParticleSystemInstance>().m_looping = false;
                
                if (m_data.m_ia.m_appearEffectFollowsEnemy)
                {
                    particles.transform.SetParent(transform);
                }
            }
           
            foreach (Collider collider in m_colliders)
            {
                // Each collider in m_colliders must carry an EnemyCollisionVolume, because the
                // result of GetComponent is used without a check.
                collider.GetComponent<EnemyCollisionVolume>().InitializeDamageEffects();
            }

            if (m_shadow != null)
            {
                Transform targetTransform = m_targetTransformToShadow;
                if (targetTransform == null)
                {
                    for (int i = 0; i < m_colliders.Length; i++)
                    {
                        if (m_colliders[i].name.Contains("cuerpo"))
                        {
                            targetTransform = m_colliders[i].transform;
                            break;
                        }
                    }
                }
                
                m_shadow.InitializeEnemyShadow(m_data.m_shadowHeight, m_data.m_shadowScale, m_data.m_shadowMaxDistance, targetTransform);
            }

            // Snaps all faded parts to transparent, then tweens them back to opaque over the
            // appearance duration.
            if (m_data.m_ia.m_transparentAparitionDuration > 0)
            {
                FadeMeshes(0);
                FadeMeshes(m_data.m_ia.m_transparentAparitionDuration, true);
            }

            // FindProp must run while m_canAttack still holds the first behaviour's value, so that
            // its missing-prop warning is accurate.
            FindProp();
            InitializeEnemyAmmo();
            
            if (m_attackCoverComponent != null)
            {
                m_attackCoverComponent.InitializeCover(this);
            }

            // Only a positive abandon time makes the enemy leave by itself through GoAway.
            if (m_data.m_ia.m_tiempoParaAbandonar > 0)
            {
                StartCoroutine(WaitToGoAway());
            }
        }

        /// <summary>
        /// Player lookup runs again here in case players or the spawner were not ready during
        /// Awake.
        /// </summary>
        public virtual void Start()
        {
            SetPlayerTransform();
            TryRegisterToDestructibleElementDeath();
        }

        /// <summary>
        /// m_generador and m_destructibleElementsManager are not null-checked, so both must be
        /// assigned before Start. An empty m_desactivador means there is no element to register
        /// with.
        /// </summary>
        private void TryRegisterToDestructibleElementDeath()
        {
            if (!string.IsNullOrEmpty(m_generador.m_desactivador) && !m_ignoreActivatorRegister)
            {
                if (m_debug) Debug.Log("Registro en la destrucción de " + m_generador.m_desactivador + " al enemigo " + name );
                // Once registered, the named destructible element knows about this enemy when that
                // element is destroyed.
                m_destructibleElementsManager.GetDestructibleElementByName(m_generador.m_desactivador).RegisterToDeath(this);
            }
        }

        /// <summary>
        /// DisableEnemy calls this unless the death was caused by the destructible element itself.
        /// </summary>
        private void TryUnregisterToDestructibleElementDeath()
        {
            if (!string.IsNullOrEmpty(m_generador.m_desactivador) && !m_ignoreActivatorRegister)
            {
                if (m_debug) Debug.Log("Borro del registro en la destrucción de " + m_generador.m_desactivador + " al enemigo " + name);
                m_destructibleElementsManager.GetDestructibleElementByName(m_generador.m_desactivador).UnregisterToDeath(this);
            }
        }
        
        /// <summary>
        /// Even with time 0 the wait lasts until the end of the frame (see PauseRoutine). An enemy
        /// that died in the meantime never activates its IA.
        /// </summary>
        public IEnumerator InitIA(float time = 0f)
        {
            if (m_debug) Debug.Log(name + " espera " + time + " segundos a iniciar su IA");
            yield return WaitForSecondsWithPause(time);
           
            if (m_isDead)
            {
                yield break;
            }
            
            if (m_debug) Debug.Log(name + " activa su IA");
            
            // Damage animations are allowed only once the IA is live. Attack turns them off again.
            m_animator.SetBool("CanPlayDamageAnimations", true);

            m_currentIaData = m_data.m_ia;
            if (m_currentIaData.m_behaviours != null)
            {
                if (m_currentIaData.m_behaviours.Length > 0)
                {
                    // Wraps the first behaviour in a new ZombieIABehaviour. Later code changes
                    // this object, for example its reappear index and its mirarAlJugador flag.
                    m_currentBehaviour = new ZombieIABehaviour(m_currentIaData.m_behaviours[0]);
                    m_canAttack = m_currentBehaviour.m_canAttack;
                    if (m_currentBehaviour.m_type == BehaviourType.Cruzar)
                    {
                        // A Cruzar behaviour keeps the position where the IA started as its
                        // reference point.
                        m_initialPosition = transform.position;
                    }
                }
            
                if (m_currentState != null)
                {
                    if (m_debug) Debug.Log(name + " espera " + m_currentIaData.m_tiempoDeEsperaInicial + " segundos a iniciar su comportamiento");
                    StartCoroutine(StartBehaviour(m_currentIaData.m_tiempoDeEsperaInicial));
                }
            }
        }

        /// <summary>
        /// Runs once the initial wait is over. It initializes the state, switches the AI on, and
        /// prepares the attack timings and the projectile launcher.
        /// </summary>
        public IEnumerator StartBehaviour(float time = 0f)
        {
            if (time > 0)
            {
                yield return WaitForSecondsWithPause(time);
            }
            
            if (m_isDead)
            {
                yield break;
            }           
            
            m_currentState.InitializeState(this);

            // When the name contains "escenario", the AI stays off unless the data asks for
            // immediate IA start. InitializeState has still run by then.
            if (!name.Contains("escenario") || m_data.m_ia.m_iniciarIaInmediatamente)
            {
                m_isAiActive = true;
            }

            if (m_currentBehaviour.m_canAttack)
            {
                m_tiempoSacarProp = m_data.m_weapons.frameAparecerProp / 30f;
                m_tiempoLanzarProp = m_data.m_weapons.frameLanzarProp / 30f;
                m_tiempoApuntando = m_data.m_weapons.tiempoApuntando;

                // The launcher is a behaviour on the Animator. It gets the launch time, angle,
                // speed and rotation settings from the weapon data.
                m_enemyProjectileLauncher = m_animator.GetBehaviour<EnemyProjectileLauncher>();
                if (m_enemyProjectileLauncher != null)
                {
                    m_animator.GetBehaviour<EnemyProjectileLauncher>().InitializeEnemyProjectileLauncher(m_tiempoLanzarProp, m_data.m_weapons.anguloTiro, m_data.m_weapons.velocidadMovimientoProyectil, m_data.m_weapons.velocidadDeRotacion, m_data.m_weapons.ejeRotacionProyectil, m_data.m_weapons.orientarConDireccion, m_data.m_weapons.proyectileMovementType == ZombieWeapon.ProjectileMovementType.Zigzag, this, m_projectilesManager,m_data.m_weapons.m_proyectilesAdicionales, m_debug);
                }

                // Draws the first attack delay only now, after m_currentBehaviour exists.
                InitializeTimerAttack();

                if (!string.IsNullOrEmpty(m_data.m_weapons.HoldProjectile))
                {
                    // A non-empty HoldProjectile name sets this bool. Attack then adds the aiming
                    // time to the hold before launching.
                    m_animator.SetBool("HastHoldAnimation", true);
                }
            }
        }

        public IEnumerator DisableInmunity(float time = 0f)
        {
            yield return WaitForSecondsWithPause(time);
            m_isInmune = false;
        }

        /// <summary>
        /// municion 3 gives three throws. 0 or a negative value is stored as -1, meaning no limit.
        /// </summary>
        public void InitializeEnemyAmmo()
        {
            if (m_data.m_weapons.municion > 0)
            {
                m_currentProjectileAmmo = m_data.m_weapons.municion;
            }
            else
            {
                m_currentProjectileAmmo = -1;
            }
        }

        /// <summary>
        /// Rotation and m_lastPosition update whenever the enemy is not held by a cinematic. The
        /// state runs only while the AI is active, the enemy is not dying and it is not dodging.
        /// </summary>
        public override void Updating()
        {
            if (!m_inCinematicMode.Value || m_data.m_actualizaEnCinematicas)
            {
                if (m_mainPlayerTransform == null)
                {
                    // Looks the players up again after the main player transform has been lost.
                    SetPlayerTransform();
                }

                // Must run before m_lastPosition is overwritten, because DoRotation measures
                // movement against the previous value.
                DoRotation();
                m_lastPosition = transform.position;

                if (m_isAiActive && !m_haveBeginDie && !m_estaEsquivando)
                {
                    m_currentState.UpdateState(this);

                    if (m_canAttack)
                    {
                        m_currentState.UpdateAttack(this);
                    }
                }
            }
        }

        /// <summary>
        /// Two facing modes. With only mirarEnDireccion set, the enemy turns toward its direction
        /// of movement. With mirarAlJugador set, it turns toward a player, and that mode wins.
        /// </summary>
        protected void DoRotation()
        {
            if (m_mirarEnDireccion && !m_mirarAlJugador)
            {
                m_currentDirection = (m_transform.position - m_lastPosition).normalized;
                // A stationary enemy produces a zero vector here, so no rotation is applied and it
                // keeps its last heading.
                if (m_currentDirection.magnitude > 0.0001f)
                {
                    RotateStepToPoint(m_transform.position + m_currentDirection, m_rotationSpeed * Mathf.Deg2Rad);
                }
            }

            if (m_mirarAlJugador)
            {
                m_targetRotation = m_mainPlayerTransform.position;
                // During an attack with m_stopOnAttack set, the enemy aims at the player chosen by
                // GetTargetPlayerPosition instead of always at the main player.
                if (m_isAttacking && m_stopOnAttack)
                {
                    m_targetRotation = GetTargetPlayerPosition();
                }

                // Unless the data flag is set, the target height is replaced by the enemy's own,
                // so the turn stays about the Y axis.
                if (!m_data.m_ia.m_rotarHorizontalAlMirarAlJugador)
                {
                    m_targetRotation[1] = transform.position.y;
                }
                RotateStepToPoint(m_targetRotation, m_rotationSpeed * Mathf.Deg2Rad);
            }
        }

        /// <summary>
        /// Killing by damage: updates the achievement counter, vibration, sound, score and item
        /// drop, then hands over to KillEnemy. The guard makes any second call do nothing.
        /// </summary>
        public virtual void BeginDie(string triggerAnimation, int attackerId = 0, bool bombDeath = false, bool onDestructibleDeath = false)
        {
            if (m_isDead || m_haveBeginDie)
            {
                return;
            }
            
            SteamAchievmentsManager.Instance.AddDeadZombie();

            // Set before KillEnemy, which still runs because it checks only m_isDead, which is
            // still false here.
            m_haveBeginDie = true;
            m_isAiActive = false;
            
            // Attacker id 0 vibrates Player1. Any other id vibrates Player2.
            PlayerVibration target = attackerId == 0 ? PlayerVibration.Player1 : PlayerVibration.Player2;
            VibrationManager.Instance.SetVibration(VibrationType.MuerteEnemigo, target);
            
            if (m_debug)
            {
                Debug.Log(name + " comienza a morir");
            }

            if (m_data.m_sounds.m_sonidoMuerte != null)
            {
                if (m_debug)
                {
                    Debug.Log(name + " reproduce muerte sonido " + m_data.m_sounds.m_sonidoMuerte.name);
                }

                AudioManager.Instance.PlayOneShot(this, m_data.m_sounds.m_sonidoMuerte, true, transform, Vector3.up * 0.5f);
            }
            
            m_animator.SetBool("IsDie", true);
            ScoreManager.Instance.AddScore(m_data.m_scoreAtDeath, attackerId, m_transform, bombDeath);
            SpawnItem(attackerId);
            
            // Fires the caller's death trigger, for example "Die" from MeleeAttack.
            m_animator.SetTrigger(triggerAnimation);
            
            KillEnemy(onDestructibleDeath);
        }

        /// <summary>
        /// Random.value lies in [0,1], so the roll lies in [0,99]. With 25 % the item drops when
        /// the roll is below 25, about a 25.3 % chance. 100 always drops and 0 never does.
        /// </summary>
        public void SpawnItem(int attackerId)
        {
            if (m_itemToSpawn != null)
            {
                float randomValue = Random.value * 99f;
                float itemProbability = Mathf.Clamp(m_itemToSpawn.m_probabilidadAparicion.Value, 0, 100);

                if (m_debug)
                {
                    Debug.Log(name + " va a tratar de spawnear un item; probabilidad " + itemProbability + "%, dado " +  randomValue);
                }
                
                if (randomValue < itemProbability)
                {
                    GameObject item = ObjectPoolingManager.Instance.GetObject(m_itemToSpawn.gameObject, true);

                    if (item != null)
                    {
                        item.transform.position = transform.position;
                        item.GetComponent<Item>().InstantiateItem(attackerId);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the enemy without a death. No score, item or death event; it is counted as
        /// destroyed, disabled and removed.
        /// </summary>
        public void GoAway(bool isRunning)
        {
            if (m_isDead)
            {
                return;
            }

            // Running enemies keep their running animation. Otherwise IsParado is cleared so the
            // animator can leave its idle state.
            if (isRunning)
            {
                m_animator.SetBool("IsRunning", true);
            }
            else
            {
                m_animator.SetBool("IsParado",false);
            }
            
            if (!m_ignoreEnemycounter)
            {
                m_enemyDestroyedEvent.Raise();
            }

            m_isGoingAway = true;
            // DisableEnemy sets m_isDead, so later calls to GoAway or KillEnemy return without
            // effect.
            DisableEnemy();
            StartCoroutine(DestroyDelay());
        }

        /// <summary>
        /// Shared end of every death. It can run without BeginDie, for example when called
        /// directly, and then skips score and items. The m_isDead guard makes it run at most once.
        /// </summary>
        public void KillEnemy(bool onDestructibleDeath = false)
        {
            if (!m_isDead)
            {
                if (m_debug)
                {
                    Debug.Log(name + " muere");
                }

                m_animator.SetBool("IsDie", true);

                if (!m_ignoreEnemycounter)
                {
                    m_enemyDestroyedEvent.Raise();
                }

                m_isAiActive = false;

                // An enemy holding the player releases it first, so the player is not left caught
                // by an enemy that no longer exists.
                if (m_isAgarrando)
                {
                    m_mainPlayerTransform.GetComponent<PlayerCaught>().PlayerGetFreeByEnemyDeath(transform);
                    m_isAgarrando = false;
                }

                if (m_deathParticles != null)
                {
                    GameObject particles = ObjectPoolingManager.Instance.GetObject(m_deathParticles, true);
                    // Detached and placed at identity scale, so the effect stays where the enemy
                    // died and keeps its own size.
                    particles.transform.SetParent(null);
                    particles.transform.position = transform.position;
                    particles.transform.localScale = Vector3.one;
                    particles.GetComponent<ParticleSystemInstance>().m_looping = false;
                }
                
                if (!string.IsNullOrEmpty(m_data.m_eventoAlMorir))
                {
                    if (m_debug)
                    {
                        Debug.Log(name + " intenta activar el evento " + m_data.m_eventoAlMorir);
                    }

                    // A named death event is looked up in the EventManager by its string.
                    EventManager.Instance.SearchForEvent(m_data.m_eventoAlMorir);
                }

                if (m_loopingSpawner)
                {
                    if (m_debug)
                    {
                        Debug.Log("<color=#8AFFAA>" + name + " llama a EnemySpawner para volver a generarse en " +
                                  m_generador.m_tiempoParaVolverAEmpezar + "</color>");
                    }
                    
                    // Looping spawners get the same spawner entry passed back so they can create
                    // the enemy again.
                    m_enemySpawner.RespawnEnemy(m_generador);
                }

                DisableEnemy(onDestructibleDeath);

                if (!m_dontDestroyAtDeath)
                {
                    StartCoroutine(DestroyDelay());
                }
            }
        }

        /// <summary>
        /// Fades out over delay, then teleports the enemy and fades it back in (see
        /// ReappearInTimeCoroutine).
        /// </summary>
        public void ReappearInTime (Vector3 reappearPosition, Quaternion reappearRotation, float delay, float reappearDuration)
        {
            StartCoroutine(ReappearInTimeCoroutine(reappearPosition, reappearRotation, delay, reappearDuration));
        }

        private void RemoveFromCurrentEnemies()
        {
            if (m_currentEnemies != null)
            {
                m_currentEnemies.Remove(this);
            }
            else
            {
                Debug.Log(name + " no tiene la lista de enemigos actuales!");
            }
        }

        /// <summary>
        /// Puts the enemy into a harmless, inert state. Called by both KillEnemy and GoAway.
        /// </summary>
        protected void DisableEnemy(bool onDestructibleDeath = false)
        {
            // Set first, so coroutines and public calls that check m_isDead stop before the
            // cleanup below runs.
            m_isDead = true;
            
            // A death caused by the destructible element skips unregistering, because that element
            // started this death itself.
            if(!onDestructibleDeath)
                TryUnregisterToDestructibleElementDeath();
        
            AbortAttack();

            
            if (m_currentState != null)
            {
                m_currentState.FinishState(this);
            }

            // Clears facing in the behaviour and in the live flags, so Esquiva or StopAttack
            // cannot restore it later.
            m_currentBehaviour.m_mirarAlJugador = false;
            m_mirarEnDireccion = false;
            m_mirarAlJugador = false;

            StopBurning();

            if (m_currentRunningParticles != null)
            {
                m_currentRunningParticles.transform.SetParent(null);
                m_currentRunningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentRunningParticles = null;
            }
            if (m_currentProp != null)
            {
                EnemyProyectile projectile = m_currentProp.GetComponent<EnemyProyectile>();
                if (projectile != null)
                {
                    // Any particles following the held projectile are unlinked before it is
                    // hidden.
                    projectile.UnlinkFollowingParticles();
                }
                
                m_currentProp.SetActive(false);
            }

            // Disabled colliders no longer receive hits or overlap checks while the body fades
            // out.
            int collidersCount = m_colliders.Length;
            for (int i = 0; i < collidersCount; i++)
            {
                m_colliders[i].enabled = false;
            }
        }

        public void EliminateGameObject()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The one-frame wait lets the death trigger and IsDie set earlier this frame reach the
        /// animator before the state length is read.
        /// </summary>
        public IEnumerator DestroyDelay()
        {
            yield return null;
            
            if (m_debug)
            {
                Debug.Log(name + " muere con estado de duracion '" + m_animator.GetCurrentAnimatorStateInfo(0).length);
            }

            // Example: a 2 s death state with no fade time set fades over 2 s (opaque for 1 s,
            // then fading for 1 s). The object is destroyed after 3 s of unpaused time.
            if (!m_data.m_muerteInstantanea && !m_currentBehaviour.m_explota)
            {
                if (m_fadeAtDeath)
                {
                    if (m_data.m_tiempoParaDesvanecerse > 0f)
                    {
                        FadeMeshes(m_data.m_tiempoParaDesvanecerse);
                    }
                    else
                    {
                        FadeMeshes(m_animator.GetCurrentAnimatorStateInfo(0).length);
                    }
                }

                yield return WaitForSecondsWithPause(m_animator.GetCurrentAnimatorStateInfo(0).length + 1);
            }
            else
            {
                FadeMeshes(0);
            }
            // Removal from the shared list always comes just before Destroy, so the list never
            // keeps a destroyed enemy.
            RemoveFromCurrentEnemies();
            EliminateGameObject();
        }

        /// <summary>
        /// Fades or snaps every visible part: the collision volumes, the legs, the extra renderers
        /// and the shadow. Duration 0 sets alpha instantly.
        /// </summary>
        public void FadeMeshes(float duration, bool fadeIn = false)
        {
            if (m_debug && fadeIn)
            {
                Debug.Log(name + " hace un FadeIn de " + duration + " segundos");
            }
            int collidersCount = m_colliders.Length;
            for (int i = 0; i < collidersCount; i++)
            {
                // Each collision volume fades its own meshes with the same duration and direction.
                m_colliders[i].GetComponent<EnemyCollisionVolume>().EnemyDeathFade(duration, fadeIn);
            }

            // The legs are faded only while the legs mesh is active.
            if (m_legsMaterials != null && m_legsMesh.activeSelf)
            {
                int count = m_legsMaterials.Length;
                for (int i = 0; i < count; i++)
                {
                    if (duration > 0)
                    {
                        if (fadeIn)
                        {
                            m_fadeTweens.Add(m_legsMaterials[i].DOFade(1.0f, duration).SetEase(Ease.InOutSine).SetAutoKill());
                        }
                        else
                        {

                            // Fade-outs wait half the duration and then fade over the other half.
                            // Duration 2 keeps the legs opaque for 1 s, then fades them over the
                            // next 1 s. Fade-ins use the whole duration.
                            m_fadeTweens.Add(m_legsMaterials[i].DOFade(0f, duration * 0.5f).SetEase(Ease.InOutSine).SetDelay(duration * 0.5f).SetAutoKill());
                        }
                    }
                    else
                    {
                        if (fadeIn)
                        {
                            Color color = m_legsMaterials[i].color;
                            color.a = 1;
                            m_legsMaterials[i].color = color;
                        }
                        else
                        {
                            Color color = m_legsMaterials[i].color;
                            color.a = 0;
                            m_legsMaterials[i].color = color;
                        }
                    }
                }
            }

            if (m_additionalPartsToFade.Length > 0)
            {
                for (int i = 0; i < m_additionalPartsToFade.Length; i++)
                {
                    // Renderer.materials is read again for each material, so every access works on
                    // the renderer's own material instances.
                    int materialsCount = m_additionalPartsToFade[i].materials.Length;
                    for (int j = 0; j < materialsCount; j++)
                    {
                        if (duration > 0)
                        {
                            if (fadeIn)
                            {
                                m_fadeTweens.Add(m_additionalPartsToFade[i].materials[j].DOFade(1.0f, duration).SetEase(Ease.InOutSine).SetAutoKill());
                            }
                            else
                            {
                                m_fadeTweens.Add(m_additionalPartsToFade[i].materials[j].DOFade(0f, duration * 0.5f).SetEase(Ease.InOutSine).SetDelay(duration * 0.5f).SetAutoKill());
                            }
                        }
                        else
                        {
                            if (fadeIn)
                            {
                                Color color = m_additionalPartsToFade[i].materials[j].color;
                                color.a = 1;
                                m_additionalPartsToFade[i].materials[j].color = color;
                            }
                            else
                            {
                                Color color = m_additionalPartsToFade[i].materials[j].color;
                                color.a = 0;
                                m_additionalPartsToFade[i].materials[j].color = color;
                            }
                        }
                    }
                }
            }

            // The shadow changes only on timed fades. Instant snaps leave its visibility as it is.
            if (m_shadow != null && duration > 0)
            {
                m_shadow.SetVisibility(fadeIn, duration, fadeIn);
            }

            // Tweens made during a pause are paused at once, so they wait with the rest of the
            // game.
            if (m_isPause.Value)
            {
                PauseTweens();
            }
        }

        /// <summary>
        /// Pauses every tween stored since Awake, finished ones included, and the collision
        /// volumes' own fades.
        /// </summary>
        public void PauseTweens()
        {
            int faceTweensCount = m_fadeTweens.Count;
            for (int i = 0; i < faceTweensCount; i++)
            {
                m_fadeTweens[i].Pause();
            }
            
            int collidersCount = m_colliders.Length;
            
            for (int i = 0; i < collidersCount; i++)
            {
                m_colliders[i].GetComponent<EnemyCollisionVolume>().Pause();
            }
        }
        
        /// <summary>
        /// Counterpart of PauseTweens. It restarts the same stored tweens and collision volume
        /// fades.
        /// </summary>
        public void ResumeTweens()
        {
            int faceTweensCount = m_fadeTweens.Count;
            for (int i = 0; i < faceTweensCount; i++)
            {
                m_fadeTweens[i].Play();
            }
            
            int collidersCount = m_colliders.Length;
            
            for (int i = 0; i < collidersCount; i++)
            {
                m_colliders[i].GetComponent<EnemyCollisionVolume>().Resume();
            }
        }

        /// <summary>
        /// Fills the player transforms from the spawner's LevelManager. If player1 is missing
        /// there, it searches the scene for PlayerHealthManager objects instead.
        /// </summary>
        public void SetPlayerTransform()
        {
            if (m_enemySpawner == null)
            {
                // The first call finds the scene's EnemySpawner. The result is not null-checked,
                // so one must exist.
                m_enemySpawner = FindObjectOfType<EnemySpawner>();
                if (m_enemySpawner.m_levelManager == null)
                {
                    m_enemySpawner.m_levelManager = m_enemySpawner.GetComponent<LevelManager>();
                }
            }

            if (m_enemySpawner.m_levelManager.m_player1 != null)
            {
                m_mainPlayerTransform = m_enemySpawner.m_levelManager.m_player1.transform;

                if (m_enemySpawner.m_levelManager.m_player2 != null)
                {
                    m_secondaryPlayerTransform = m_enemySpawner.m_levelManager.m_player2.transform;
                }
            }
            else
            {
                PlayerHealthManager [] finders = FindObjectsOfType<PlayerHealthManager>();
                {
                    // More than one PlayerHealthManager counts as co-op. Living players fill the
                    // main slot first, then the secondary. A main transform kept from an earlier
                    // call sends every living player to the secondary slot.
                    bool coop = finders.Length > 1;
                    for (int i = 0; i < finders.Length; i++)
                    {
                        if (finders[i] != null)
                        {
                            if (coop)
                            {
                                if (!finders[i].m_playerIsDead.Value)
                                {
                                    if (m_mainPlayerTransform != null)
                                    {
                                        m_secondaryPlayerTransform = finders[i].transform;
                                    }
                                    else
                                    {
                                        m_mainPlayerTransform = finders[i].transform;
                                    }
                                }
                            }
                            else
                            {
                                // With one player, the first non-null entry becomes main and the
                                // search stops, whether or not that player is dead.
                                m_mainPlayerTransform = finders[i].transform;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The enemy dies from a melee hit. It drops any grab, stops facing the player, then dies
        /// through BeginDie with the "Die" trigger.
        /// </summary>
        public void MeleeAttack(int attackerId = 0)
        {
            if (m_isDead)
            {
                return;
            }

            m_isAgarrando = false;
            m_mirarAlJugador = false;

            BeginDie("Die", attackerId);
        }

        /// <summary>
        /// With a range of (2,5) and Random.value 0.4, the delay is 3.2 s. If the upper bound is 0
        /// or less, the enemy can attack at once.
        /// </summary>
        public void InitializeTimerAttack()
        {
            if (m_currentBehaviour.m_rangoDeTiempoParaAtacar.y > 0)
            {
                m_currentTimeToAttack = Mathf.Lerp(m_currentBehaviour.m_rangoDeTiempoParaAtacar.x,
                    m_currentBehaviour.m_rangoDeTiempoParaAtacar.y, Random.value);
            }
            else
            {
                m_currentTimeToAttack = 0;
            }
        }

        /// <summary>
        /// Picks the prop to attack with. Enemies born holding a projectile get a pooled copy made
        /// and shown at once.
        /// </summary>
        protected void FindProp()
        {
            m_currentProp = m_attackProp;
            
            if (m_data.m_weapons.naceConProyectilEnLaMano && m_currentProp != null)
            {
                SetTemporalProp();
                m_currentProp = m_tempProp;
                
                m_currentProp.SetActive(true);
            }

            if (m_currentProp == null && m_canAttack)
            {
                Debug.LogWarning("NO SE HA ENCONTRADO PROP PARA ENEMIGO " + name);
            }
        }

        /// <summary>
        /// Places a pooled copy of the current prop under the same parent, with the same local
        /// position and scale, and marks a projectile as held.
        /// </summary>
        private void SetTemporalProp()
        {
            m_tempProp = ObjectPoolingManager.Instance.GetObject(m_currentProp, false);
            m_tempProp.transform.SetParent(m_currentProp.transform.parent);

            m_tempProp.transform.localPosition = m_currentProp.transform.localPosition;

            if (m_data.m_weapons.mantenerRotacionDelProp)
            {
                m_tempProp.transform.localRotation = m_currentProp.transform.localRotation;
            }
            else
            {
                // Fixed local angles used whenever the weapon data does not keep the prop's own
                // rotation.
                m_tempProp.transform.localEulerAngles = new Vector3(88, -89, 0.8f);
            }

            m_tempProp.transform.localScale = m_currentProp.transform.localScale;

            if (m_data.m_weapons.naceConProyectilEnLaMano)
            {
                m_tempProp.SetActive(true);
            }
            else
            {
                // Otherwise the copy is visible only when the enemy has a pick-up phase, that is
                // when DontPickUpProjectile is false.
                m_tempProp.SetActive(!m_animator.GetBool("DontPickUpProjectile"));
            }

            m_hasProjectileInHand = true;

            // On the first enable the launcher is still null, because StartBehaviour assigns it
            // later. Props created by Attack are handed to the launcher here.
            if (m_enemyProjectileLauncher != null)
            {
                m_enemyProjectileLauncher.m_currentProjectile = m_tempProp.GetComponent<EnemyProyectile>();
            }
        }

        /// <summary>
        /// No attack without a prop, with exactly zero ammo left, or while attacking is disabled.
        /// The coroutine handle is kept for AbortAttack.
        /// </summary>
        public void StartAttack()
        {
            if (m_currentProp == null || m_currentProjectileAmmo == 0 || !m_canAttack)
            {
                return;
            }

            m_currentAttackCoroutine = StartCoroutine(Attack());
        }

        /// <summary>
        /// Common end of every attack: draws a new attack delay, resumes the state and turns the AI
        /// back on unless the enemy is dying.
        /// </summary>
        public void StopAttack()
        {
            m_isAttacking = false;
            InitializeTimerAttack();
            m_currentState.ResumeState(this);
            // Behaviours that face their movement direction give up player facing that Attack may
            // have turned on.
            if (m_mirarEnDireccion)
            {
                m_mirarAlJugador = false;
            }

            if (!m_haveBeginDie)
            {
                m_isAiActive = true;
            }
        }

        /// <summary>
        /// Cancels an attack in progress and destroys the held copy if it still has a parent. It
        /// always hides the original prop and clears the held flag.
        /// </summary>
        public void AbortAttack()
        {
            if (m_debug)
            {
                Debug.Log(name + " está abortando su ataque");
            }

            if (m_isAttacking)
            {
                if (m_debug)
                {
                    Debug.Log(name + " detiene su corrutina de ataque");
                }

                m_animator.SetTrigger("AbortAttack");
                if (m_currentAttackCoroutine != null)
                {
                    StopCoroutine(m_currentAttackCoroutine);
                }

                // A copy without a parent is left alone. Only copies still attached are destroyed,
                // and with Destroy rather than being returned to the pool.
                if (m_tempProp != null && m_tempProp.transform.parent != null)
                {
                    if (m_debug)
                    {
                        Debug.Log(name + " destruye el proyectil que iba a lanzar");
                    }

                    Destroy(m_tempProp);
                    m_tempProp = null;
                }

                StopAttack();
            }

            if (m_currentProp != null)
            {
                m_currentProp.SetActive(false);
            }

            m_hasProjectileInHand = false;
        }

        /// <summary>
        /// Only the first hit starts burning. Later hits while burning neither restart nor extend
        /// it.
        /// </summary>
        public void TryStartBurning(int attackerId)
        {
            if (m_data.m_burningTime > 0 && !m_isBurning)
            {
                Debug.Log(name + " comienza a quemarse; Tardará en quemarse " + m_data.m_burningTime + "s");
                m_lastBurningAttackerId = attackerId;
                m_currentBurningCoroutine = StartCoroutine(Burn());
            }
        }

        /// <summary>
        /// The flag prevents overlapping shakes. Shake clears it when it finishes.
        /// </summary>
        public void TryShaking()
        {
            if (!m_isShaking)
            {
                m_isShaking = true;
                StartCoroutine(Shake());
            }
        }

        protected void StopShaking()
        {
            m_isShaking = false;
        }

        /// <summary>
        /// Throw sequence: optional pick-up animation, wait until the prop appears, create the held
        /// copy, hold and aim, trigger the launch, wait for the launch animation, then StopAttack.
        /// </summary>
        protected IEnumerator Attack()
        {
            m_animator.SetBool("CanPlayDamageAnimations", false);

            if (m_debug)
            {
                Debug.Log(name + " comienza a atacar");
            }
            
            m_isAttacking = true;

            if (m_stopOnAttack)
            {
                // With m_stopOnAttack set, the state stops updating and the enemy stands and faces
                // the player until StopAttack.
                m_isAiActive = false;
                m_animator.SetBool("IsParado", true);
                m_mirarAlJugador = true;
            }

            if (m_data.m_animations.m_pickProjectileDuration > 0)
            {
                m_currentWaitingTimeToPickProp = m_data.m_animations.m_pickProjectileDuration;

                m_animator.SetTrigger("Attack");
            }

            // Example: a pick-up of 1.0 s with the prop appearing at frame 9 (0.3 s) waits 0.3 s
            // here, leaving 0.7 s for the wait below. An appear time at or beyond the pick-up
            // duration skips this wait.
            if (m_tiempoSacarProp > 0 && m_tiempoSacarProp < m_data.m_animations.m_pickProjectileDuration)
            {
                m_currentWaitingTimeToPickProp -= m_tiempoSacarProp;
                yield return WaitForSecondsWithPause(m_tiempoSacarProp);
            }

            // Unlimited ammo (-1) is never lowered.
            if (m_currentProjectileAmmo > 0)
            {
                m_currentProjectileAmmo--;
            }

            // The thrown object is always a fresh pooled copy. The original prop is hidden right
            // after.
            SetTemporalProp();

            if (m_currentProp != null)
            {
                m_currentProp.SetActive(false);
            }

            if (m_currentWaitingTimeToPickProp > 0)
            {
                if (m_animator.GetBool("HastHoldAnimation"))
                {
                    // Enemies with a hold animation add the aiming time to the hold before the
                    // launch.
                    m_currentWaitingTimeToPickProp += m_tiempoApuntando;
                }

                yield return WaitForSecondsWithPause(m_currentWaitingTimeToPickProp);
            }

            m_animator.SetTrigger("LaunchProjectile");
            m_currentWaitingTimeAfterAttack = m_data.m_animations.m_launchProjectileDuration;
            yield return WaitForSecondsWithPause(m_currentWaitingTimeAfterAttack);

            StopAttack();
        }

        /// <summary>
        /// Moves by the force, then changes direction every two frames: +a, -a, -a, +a, +a... The
        /// enemy stays within one force of its start and can end up to one force away. Frames
        /// during a pause do not count.
        /// </summary>
        public IEnumerator Shake()
        {
            float steep = 0f;
            float shakeAmount = m_shakeForce;
            int steepCount = 1;

            while (steep < m_shakeDuration)
            {
                if (!m_isPause.Value)
                {
                    if (steepCount > 1)
                    {
                        shakeAmount *= -1;
                        steepCount = 0;
                    }

                    // Translate uses the enemy's local right axis, so the shake follows its
                    // facing.
                    transform.Translate(Vector3.right * shakeAmount);
                    steepCount++;

                    steep += Time.deltaTime;
                }

                yield return null;
            }

            m_isShaking = false;
        }

        /// <summary>
        /// Deals damage once per second of unpaused time until the burn time is used up or
        /// StopBurning clears the flag. Looping fire particles are attached while it lasts.
        /// </summary>
        public IEnumerator Burn()
        { 
            m_isBurning = true;
            
            float burningRemainingTime = m_data.m_burningTime;

            if (m_burningParticles != null)
            {
                m_currentBurningParticles = ObjectPoolingManager.Instance.GetObject(m_burningParticles, true);

                m_currentBurningParticles.transform.position = transform.position;
                m_currentBurningParticles.transform.SetParent(transform);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().m_looping = true;
            }

            // A burn time of 3.5 s gives ticks at 3.5, 2.5, 1.5 and 0.5 remaining, four in all,
            // because each tick subtracts a whole second.
            while (burningRemainingTime > 0 && m_isBurning)
            {
                yield return WaitForSecondsWithPause(1);

                foreach (Collider i in m_colliders)
                {
                    // TakeDamage is called once per collider on every tick, with the damage per
                    // second cut to an integer. Each collider must carry an IDamageable.
                    i.GetComponent<IDamageable>().TakeDamage(DamageType.Normal, (int)m_data.m_burnDamagePerSecond, 0, m_lastBurningAttackerId);
                }
                
                if (m_debug)
                {
                    Debug.Log(name + " sufre daño por quemaduras; Tiempo restante de quemado " + burningRemainingTime);
                }

                burningRemainingTime--;
                yield return null;
            }

            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }

            if (m_debug)
            {
                Debug.Log(name + " deja de quemarse; IsBurning estaba a " + m_isBurning);
            }

            m_isBurning = false;

            yield return null;
        }

        /// <summary>
        /// Waits the fixed delay, then runs the normal fade and destroy sequence.
        /// </summary>
        protected IEnumerator WaitToDissapear()
        {
            yield return WaitForSecondsWithPause(m_timeToWaitToDissapear);
            StartCoroutine(DestroyDelay());
        }

        /// <summary>
        /// Leaves by walking (GoAway(false)) once the abandon time has passed. GoAway does nothing
        /// if the enemy has already died.
        /// </summary>
        protected IEnumerator WaitToGoAway()
        {
            yield return WaitForSecondsWithPause(m_data.m_ia.m_tiempoParaAbandonar);
            GoAway(false);
        }
        
        /// <summary>
        /// Fades out over the delay, resets the charge state, plays the reappear animation for the
        /// current point, teleports, fades in, then resumes the state after reappearDuration.
        /// </summary>
        protected IEnumerator ReappearInTimeCoroutine(Vector3 reappearPosition, Quaternion reappearRotation, float delay, float reappearDuration)
        {
            FadeMeshes(delay);
            yield return WaitForSecondsWithPause(delay);

            m_isCharging = false;
            m_canCharge = false;            
            m_currentChargeSteep = 0f;

            m_animator.SetBool("IsRunning", false);
            m_animator.SetInteger("ReappearIndex", m_currentBehaviour.m_currentReappearIndex);
            m_animator.SetTrigger("Reappear");

            // The index wraps around the reappear points. With three points it runs 0, 1, 2, 0.
            m_currentBehaviour.m_currentReappearIndex++;
            if (m_currentBehaviour.m_currentReappearIndex > m_currentBehaviour.m_puntosDeRenacimiento.Length - 1)
            {
                m_currentBehaviour.m_currentReappearIndex = 0;
            }

            // Fade-ins shorter than 0.05 s are raised to 0.05 s, so the reappearance always fades
            // in.
            if (m_data.m_ia.m_transparentAparitionDuration > 0.05f)
            {
                FadeMeshes(m_data.m_ia.m_transparentAparitionDuration, true);
            }
            else
            {
                FadeMeshes(0.05f, true);
            }
            
            // The fade-in starts in the same frame as the teleport, so the enemy becomes visible
            // at its new position.
            transform.position = reappearPosition;
            transform.rotation = reappearRotation;

            if (m_data.m_sounds.m_sonidoAlNacer != null)
            {
                AudioManager.Instance.PlayOneShot(this, m_data.m_sounds.m_sonidoAlNacer, true, transform, Vector3.up * 0.5f);
            }

            yield return WaitForSecondsWithPause(reappearDuration);
            m_currentState.ResumeState(this);
        }

        /// <summary>
        /// Looks up the first event animation whose name matches and passes its index to the
        /// animator. An unknown name does nothing.
        /// </summary>
        public void PlayEventAnimation(string animationName, bool loop)
        {
            if (m_data.m_eventAnimations != null)
            {
                for (int i = 0; i < m_data.m_eventAnimations.Length; i++)
                {
                    if (m_data.m_eventAnimations[i].m_nombre.Equals(animationName))
                    {
                        m_animator.SetBool("EventCyclic", loop);
                        m_animator.SetInteger("EventIndex", i);
                        m_animator.SetTrigger("StartEvent");
                        break;
                    }
                }
            }
        }

        public void PlaySpecialAnimation()
        {
            m_animator.SetTrigger("Special");
        }

        public void PlayTurningAnimation()
        {
            m_animator.SetTrigger("Turn");
        }

        /// <summary>
        /// Turns forward toward the point by at most speed × deltaTime radians. At 2π rad/s and 60
        /// fps that is about 6° per frame. The zero magnitude step keeps forward a unit vector.
        /// </summary>
        public void RotateStepToPoint(Vector3 point, float speed)
        {
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(m_transform.forward, (point - m_transform.position).normalized, speed * Time.deltaTime, 0f));
        }

        /// <summary>
        /// Clearing the flag also ends the Burn loop if it is still running. Stopping the coroutine
        /// skips Burn's own particle cleanup, so it is done here.
        /// </summary>
        public void StopBurning()
        {
            m_isBurning = false;
            if (m_currentBurningCoroutine != null)
            {
                StopCoroutine(m_currentBurningCoroutine);
            }

            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }
        }

        /// <summary>
        /// Returns the Coroutine so callers can yield on it and wait for it to finish.
        /// </summary>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Counts down only during unpaused frames. At 60 fps, 0.5 s needs about 30 of them. Time 0
        /// skips the loop but still waits for the end of the frame.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while (time > 0)
            {
                yield return null;

                if (!m_isPause.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Dodge: turns the enemy to face Y 180, plays the dodge animation for the current index,
        /// then restores facing and moves the index on.
        /// </summary>
        public IEnumerator Esquiva()
        {
            bool mirabaAlJugador = m_mirarAlJugador;

            m_mirarAlJugador = false;
            m_mirarEnDireccion = false;
            transform.rotation = Quaternion.Euler(0, 180, 0);
            m_estaEsquivando = true;

            m_animator.SetInteger("IndiceEsquivando", m_indiceEsquivas);
            m_animator.SetBool("Esquivando", true);

            // One frame lets the animator enter the dodge state before its length on layer 2 is
            // read.
            yield return null;
            // Uses Unity's WaitForSeconds rather than WaitForSecondsWithPause, so this wait does
            // not stop while m_isPause is true.
            yield return new WaitForSeconds(m_animator.GetCurrentAnimatorStateInfo(2).length);

            m_mirarAlJugador = mirabaAlJugador;
            // Direction facing comes back from the behaviour. Only player facing comes from the
            // value saved on entry.
            m_mirarEnDireccion = m_currentBehaviour.m_mirarEnDireccion;
            m_estaEsquivando = false;

            m_indiceEsquivas++;

            if (m_indiceEsquivas > 1)
            {
                m_indiceEsquivas = 0;
            }

            if (m_debug)
            {
                Debug.Log(name + " deja de esquivar");
            }
            
        }

        /// <summary>
        /// Shows the first prop in m_props with that exact name. It only logs a warning when none
        /// matches.
        /// </summary>
        public void ShowProp(string propName)
        {
            for (int i = 0; i < m_props.Length; i++)
            {
                if (m_props[i].name.Equals(propName))
                {
                    m_props[i].SetActive(true);
                    return;
                }
            }

            Debug.LogWarning("Se ha intentado mostrar la prop " + propName + " en el enemigo " + name +
                             ", pero no existe; puede que sí exista en su jerarquía, intenta buscarla y" +
                             "asígnala a la lista de props del prefab de este enemigo");
        }

        /// <summary>
        /// Mirror of ShowProp: hides the first exact name match or logs a warning.
        /// </summary>
        public void HideProp(string propName)
        {
            for (int i = 0; i < m_props.Length; i++)
            {
                if (m_props[i].name.Equals(propName))
                {
                    m_props[i].SetActive(false);
                    return;
                }
            }

            Debug.LogWarning("Se ha intentado esconder la prop " + propName + " en el enemigo " + name +
                             ", pero no existe; puede que sí exista en su jerarquía, intenta buscarla y" +
                             "asígnala a la lista de props del prefab de este enemigo");
        }

        /// <summary>
        /// Decides whether a hit lands. Dodging, covering with the cover component and the immune,
        /// dead and dodging states can all refuse it.
        /// </summary>
        public virtual bool CanRecieveDamage(DamageType type, ImpactZoneZombie zone, int amount)
        {
            if (m_isInmune || m_isDead || m_estaEsquivando)
            {
                return false;
            }

            // Each Normal hit is dodged while dodges remain, and it starts the dodge itself. With
            // 2 dodges, the first two Normal hits are dodged and the third passes.
            if (m_puedeEsquivar && type == DamageType.Normal)
            {
                if (m_debug)
                {
                    Debug.Log(name + " comienza a esquivar; nº de esquivas restantes " + (m_numeroDeEsquivas - 1));
                }

                StartCoroutine(Esquiva());
                m_numeroDeEsquivas--;
                if (m_numeroDeEsquivas <= 0)
                {
                    m_puedeEsquivar = false;
                }

                return false;
            }

            // Only a covering enemy that is neither attacking nor charging asks the cover
            // component to judge the hit zone and amount.
            if (m_isCoveringAttacks && !m_isAttacking && !m_isCharging)
            {
                if (m_attackCoverComponent != null)
                {
                    return m_attackCoverComponent.CheckDamageWhileCovering(zone, amount);
                }
            }

            return true;
        }

        /// <summary>
        /// Hits every collider in a sphere half a unit above the enemy that has a
        /// PlayerHealthManager. Sound, particles and the log happen only for vulnerable players.
        /// </summary>
        public void DoMeleeDamageToPlayer(float radius, LayerMask layerMask, AudioData impactSound = null, GameObject impactParticles = null)
        {
            Collider[] hits = Physics.OverlapSphere(transform.position + (transform.up * 0.5f), radius, layerMask);
            foreach (var collider in hits)
            {
                PlayerHealthManager healthManager = collider.GetComponent<PlayerHealthManager>();

                if (healthManager != null)
                {
                    if (healthManager.m_vulnerable)
                    {
                        if (impactSound != null && healthManager.m_vulnerable)
                        {
                            AudioManager.Instance.Play(this, impactSound);
                        }

                        if (impactParticles != null)
                        {
                            GameObject particles = ObjectPoolingManager.Instance.GetObject(impactParticles, true);
                            particles.transform.position = transform.position;
                            particles.transform.rotation = Quaternion.identity;
                            particles.transform.localScale = Vector3.one;
                        }

                        if (m_debug)
                        {
                            Debug.Log("El daño de melee le está dando a alguien: " + healthManager.name);
                        }
                    }

                    // Called for every health manager found, vulnerable or not, with a fixed
                    // amount of 1.
                    healthManager.TakeDamage(DamageType.Normal, 1);
                }
            }

        }

        /// <summary>
        /// With two players, a dead main player redirects to the secondary. Otherwise the nearer
        /// living player is chosen, with ties going to the main player. Both players must carry a
        /// PlayerHealthManager.
        /// </summary>
        public Vector3 GetTargetPlayerPosition(bool determinedByDistance = true)
        {
            if (m_secondaryPlayerTransform != null)
            {
                if (m_mainPlayerTransform.GetComponent<PlayerHealthManager>().IsDead)
                {
                    return m_secondaryPlayerTransform.position;
                }
                else if (!m_secondaryPlayerTransform.GetComponent<PlayerHealthManager>().IsDead && determinedByDistance)
                {
                    if (Vector3.Distance(transform.position, m_secondaryPlayerTransform.position) <
                        Vector3.Distance(transform.position, m_mainPlayerTransform.position))
                    {
                        return m_secondaryPlayerTransform.position;
                    }
                }
            }

            return m_mainPlayerTransform.position;
        }
    }
}
