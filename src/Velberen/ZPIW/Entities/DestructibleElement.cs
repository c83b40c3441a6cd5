/*
 * Runs the life cycle of a damageable scene object, from hits to destruction. Hits from TakeDamage
 * lower its energy, or the inspector button lowers it by one. Each hit that leaves energy above
 * zero makes the object shake, flash and play a sound, and fire can start a timed burn. When
 * energy reaches zero, StartDestruction runs the one-time effects and then picks an ending: it can
 * finish at once, sink with a tween, or tip over in a coroutine. Every ending goes through
 * DestroyElement, which scores the kill, shows the replacement objects and removes the object. All
 * timed waits stop while the shared pause flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelvaNix;
using PelvaNix.VibrationManager;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Works with its parent's DestructibleElementManager, which needs to be present when the
    /// object is enabled, and takes its tuning and energy from the m_parameters asset.
    /// </summary>
    public class DestructibleElement : MonoBehaviour, IDamageable
    {
        /// <summary>
        /// Shared pause flag. Every wait in this class and the tip-over rotation stop advancing
        /// while it is true.
        /// </summary>
        public BoolVariable m_isPaused;
        /// <summary>
        /// Second gate used only by the auto-destruction countdown, which advances only when this
        /// is true and the game is not paused.
        /// </summary>
        public BoolVariable m_timerCanCount;
        public bool m_haveVibrationOnDestroy;
        [ShowIf("m_haveVibrationOnDestroy", true)] public VibrationType m_vibrationType = VibrationType.DestruccionEdificio1;
        public LayerMask m_layerMask;

        /// <summary>
        /// Destruction counters per player. DestroyElement adds one to the P1 counter when the
        /// attacker id is 0 and to the P2 counter for any other id.
        /// </summary>
        public IntVariable m_currentDestroyedDestructibleElementsP1;
        public IntVariable m_currentDestroyedDestructibleElementsP2;
        /// <summary>
        /// Enemies that die together with this object. KillDependentEnemies goes through them
        /// either at the start of destruction or after the fall, depending on
        /// m_destruccionDespuesDeTumbarse.
        /// </summary>
        public List<Enemy> m_enemiesRegisteredToDestroyOnDeath;
        public DestructibleElementParameters m_parameters;

        // Managers
        protected DestructibleElementManager m_manager;
        /// <summary>
        /// Optional component on the same object. If present, StartDestruction calls its
        /// SetActivators.
        /// </summary>
        protected DestructibleActivator m_destructibleActivator;
        protected Collider[] m_colliders;

        // Efectos visuales
        protected ObjectDestruction m_destruction;
        /// <summary>
        /// One tween per material. All of them drive the single shared m_blinkAmount field and
        /// write it into their own material's _FlashAmount.
        /// </summary>
        protected Tween[] m_blinkTweens;
        protected Tween m_shakeTween;

        // Secuencias
        protected Sequence m_destructionSequence;
        protected Coroutine m_currentBurningCoroutine;
        protected Coroutine m_autoDestructionCoroutine;

        // Propiedades
        protected List<Material> m_materials;
        /// <summary>
        /// With these defaults a flash goes 0 to 0.35 and back, yoyoing over 4 loops of 0.05 s, so
        /// it lasts about 0.2 s.
        /// </summary>
        protected float m_blinkMaxAmount = 0.35f;
        protected float m_blinkDuration = 0.05f;
        protected float m_blinkAmount;
        protected int m_blinkLoops = 4;
        /// <summary>
        /// Local position taken in Awake. DestroyElement restores it to undo any shake offset,
        /// except for sinking elements, which are meant to end up lower.
        /// </summary>
        protected Vector3 m_originalPosition;

        // Estado
        protected GameObject m_currentBurningParticles;
        protected Quaternion m_offsetRotation;
        /// <summary>
        /// Decides which attacker id earns the kill. Burn ticks arrive as Normal damage, so they
        /// overwrite a Fire value.
        /// </summary>
        protected DamageType m_lastDamageTypeReceived;
        protected float m_burningRemainingTime;
        protected int m_lastBurningAttackerId;
        protected int m_lastAttackerId;
        protected bool m_isDestroying;
        protected bool m_isShaking;
        protected bool m_isBlinking;
        protected bool m_isBurning;
        protected bool m_isInDestructionSequence;
        /// <summary>
        /// While true, DestroyElement holds back Destroy(gameObject) so that
        /// ShowDestroyedMeshesInTime can run and remove the object later.
        /// </summary>
        protected bool m_waitingToShowDestroyedMesh;
        /// <summary>
        /// Push strength used by sphere explosions. It is also the base that KillDependentEnemies
        /// subtracts an enemy's impact resistance from.
        /// </summary>
        private const float PushForce = 400f;

        /// <summary>
        /// Chooses how StartDestruction ends. Ninguno calls DestroyElement at once, Hundirse runs
        /// the sink tween, and Caerse runs the tip-over coroutine.
        /// </summary>
        public enum DestructionEffect
        {
            Ninguno, Hundirse, Caerse
        }

        #region Unity

        /// <summary>
        /// Awake runs before the first OnEnable, so the tweens and m_originalPosition exist before
        /// any damage can arrive.
        /// </summary>
        protected void Awake()
        {
            m_enemiesRegisteredToDestroyOnDeath = new List<Enemy>();
            InitializeDamageEffectTweens();
        }

        /// <summary>
        /// Runs on every enable, so the manager lookup, the auto-destruction timer and the
        /// silent-sound padding all repeat each time the object is re-enabled.
        /// </summary>
        protected void OnEnable()
        {
            InitializeDestructibleElement();
        }

        protected void InitializeDestructibleElement()
        {
            // The element has to be a direct child of its manager. Without a parent this line
            // fails, and without a manager the sink and fall endings later fail.
            m_manager = transform.parent.GetComponent<DestructibleElementManager>();
            m_destructibleActivator = GetComponent<DestructibleActivator>();

            if (m_parameters.m_tiempoAutoDestruccion > 0)
            {
                m_autoDestructionCoroutine = StartCoroutine(AutoDestruction());
            }

            if (m_parameters.m_ignoraColisiones)
            {
                Collider collider = GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }

            // Adds null entries to the impact sound list. RecieveImpact plays nothing when it
            // picks one of them. For example, 3 sounds plus 2 nulls make 2 hits in 5 silent on
            // average.
            if (m_parameters.m_sonidosDeSilencioAlImpactar > 0)
            {
                for (int i = 0; i < m_parameters.m_sonidosDeSilencioAlImpactar; i++)
                {
                    m_parameters.m_sonidosImpacto.Add(null);
                }
            }

            // Stores the inverse of the rotation that turns forward onto up followed by the one
            // that turns up back onto forward.
            m_offsetRotation = Quaternion.FromToRotation(transform.forward, transform.up) * Quaternion.FromToRotation(transform.up, transform.forward);
            m_offsetRotation = Quaternion.Inverse(m_offsetRotation);
        }

        /// <summary>
        /// Builds the reusable hit effects once: a position shake tween and paused flash tweens.
        /// RecieveImpact later restarts them.
        /// </summary>
        protected void InitializeDamageEffectTweens()
        {
            // Effecto de temblor
            if (m_parameters.m_fuerzaTemblor > 0)
            {
                // Shakes only on X and Z for 0.05 s with vibrato 10 and randomness 25. With
                // auto-kill off, the same tween can be restarted on every hit. OnComplete clears
                // m_isShaking so the next hit can start it again.
                m_shakeTween = transform.DOShakePosition(m_blinkDuration, new Vector3(m_parameters.m_fuerzaTemblor, 0, m_parameters.m_fuerzaTemblor), 10, 25).SetAutoKill(false).SetEase(Ease.OutExpo).OnComplete(new TweenCallback(StopShaking));
            }

            // Efecto de brillo
            if (m_parameters.m_brillarAlImpactar)
            {
                m_materials = new List<Material>();

                // Uses this object's own Renderer materials if it has one. Otherwise it uses only
                // the first child renderer that has any materials, because of the break below.
                if (GetComponent<Renderer>() != null)
                {
                    m_materials = GetComponent<Renderer>().materials.ToList();
                }
                else
                {
                    Renderer[] renderers = GetComponentsInChildren<Renderer>();
                    if (renderers != null)
                    {
                        foreach (Renderer childRenderer in renderers)
                        {
                            if (childRenderer.materials.Length > 0)
                            {
                                for (int i = 0; i < childRenderer.materials.Length; i++)
                                {
                                    m_materials.Add(childRenderer.materials[i]);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("El elemento destructible '" + gameObject.name + "' no tiene materiales");
                    }
                }

                for (int i = 0; i < m_materials.Count; i++)
                {
                    // Sets a red flash color and starts at no flash, so the material looks normal
                    // until a hit animates _FlashAmount.
                    m_materials[i].SetColor("_FlashColor", new Color32(255, 50, 50, 255));
                    m_materials[i].SetFloat("_FlashAmount", 0);
                }

                m_blinkTweens = new Tween[m_materials.Count];
                for (int i = 0; i < m_blinkTweens.Length; i++)
                {
                    // Copies the loop counter into a local so each OnUpdate closure keeps its own
                    // material index.
                    int index = i;
                    m_blinkTweens[i] = DOTween.To(() => m_blinkAmount, x => m_blinkAmount = x, m_blinkMaxAmount, m_blinkDuration);
                    m_blinkTweens[i].OnUpdate(() => m_materials[index].SetFloat("_FlashAmount", m_blinkAmount));
                    m_blinkTweens[i].SetLoops(m_blinkLoops, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(new TweenCallback(StopBlinking));
                    // Left paused and not auto-killed, so RecieveImpact can Restart it on every
                    // hit and Pause/Resume can control it.
                    m_blinkTweens[i].SetAutoKill(false).Pause();
                }
            }

            m_originalPosition = transform.localPosition;
        }

        #endregion

        #region Damage

        /// <summary>
        /// Indestructible elements ignore damage entirely. Otherwise energy drops by the amount.
        /// For example, energy 3 with a hit of 5 gives -2, which destroys the element. A remaining
        /// positive value gives an impact effect instead.
        /// </summary>
        public virtual void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            if (!m_parameters.m_indestructible)
            {
                m_lastDamageTypeReceived = type;

                m_parameters.m_energia -= amount;
                m_lastAttackerId = attackerId;

                // Romper si la energía ha llegado a cero
                if (m_parameters.m_energia <= 0)
                {
                    // Also called inside StartDestruction. Calling it here first means the element
                    // stops taking hits before the drop is rolled.
                    DisableColliders();
                    StartDestruction();

                    // Spawnear item si tiene
                    SpawnItem(attackerId);
                }
                else
                {
                    // A second fire hit while already burning only updates who gets the burn
                    // credit. It does not restart the burn timer, which Burn sets once.
                    if (type == DamageType.Fire && m_parameters.m_duracionDeQuemado > 0)
                    {
                        m_lastBurningAttackerId = attackerId;

                        if (!m_isBurning)
                        {
                            m_currentBurningCoroutine = StartCoroutine(Burn());
                        }
                    }

                    // Sacudida en el impacto
                    RecieveImpact();
                }
            }

        }

        #endregion

        #region Pause

        /// <summary>
        /// Pauses only the tweens whose flags say they are running. Coroutines are not touched here
        /// and check m_isPaused themselves.
        /// </summary>
        public void Pause()
        {
            if (m_isBlinking)
            {
                for (int i = 0; i < m_blinkTweens.Length; i++)
                {
                    m_blinkTweens[i].Pause();
                }
            }

            if (m_isShaking)
            {
                m_shakeTween.Pause();
            }

            if (m_isInDestructionSequence)
            {
                m_destructionSequence.Pause();
            }
        }

        public void Resume()
        {
            if (m_isBlinking)
            {
                for (int i = 0; i < m_blinkTweens.Length; i++)
                {
                    m_blinkTweens[i].Play();
                }
            }

            if (m_isShaking)
            {
                m_shakeTween.Play();
            }

            if (m_isInDestructionSequence)
            {
                m_destructionSequence.Play();
            }
        }

        #endregion

        #region Destruction

        [Button("Destruir")]
        public void StartDestruction()
        {
            if (m_haveVibrationOnDestroy)
            {
                VibrationManager.Instance.SetVibration(m_vibrationType, PlayerVibration.BothPlayers);
            }

            // Matar a los enemigos que dependían de este destructible si no van a hacer daño al caer
            if (!m_parameters.m_destruccionDespuesDeTumbarse)
            {
                // When the element damages things as it falls, dependent enemies are killed later,
                // in DestroyElement, so they die when it lands.
                KillDependentEnemies();
            }

            DisableColliders();

            if (m_autoDestructionCoroutine != null)
            {
                StopCoroutine(m_autoDestructionCoroutine);
                m_autoDestructionCoroutine = null;
            }

            if (m_isBurning)
            {
                m_isBurning = false;
                StopCoroutine(m_currentBurningCoroutine);
            }

            // Detaches the burn particles before turning them off, so they can fade on their own
            // after this object is removed.
            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }

            if (m_parameters.m_temblorCamara)
            {
                // Two-stage camera shake. The second shake is delayed by exactly the first one's
                // duration, so the two run back to back.
                CameraShake.Instance.Shake(m_parameters.m_duracionPrimerTemblorCamara, m_parameters.m_fuerzaPrimerTemblorCamara);
                CameraShake.Instance.ShakeAfterTime(m_parameters.m_duracionSegundoTemblorCamara, m_parameters.m_fuerzaSegundoTemblorCamara, m_parameters.m_duracionPrimerTemblorCamara);
            }

            // Sonido
            if (m_parameters.m_sonidoReventar)
            {
                AudioManager.Instance.Play(this, m_parameters.m_sonidoReventar, true, transform, Vector3.up * 0.5f);
            }

            if (m_destructibleActivator != null)
            {
                m_destructibleActivator.SetActivators();
            }

            switch (m_parameters.m_efectoDestruccion)
            {
                case DestructionEffect.Ninguno:
                    // No hacer secuencia de destrucción
                    DestroyElement();
                    break;
                case DestructionEffect.Hundirse:
                    // Añadimos el elemento a la cola de destrucción
                    m_manager.m_elementsBeingDestroyed.Add(this);
                    SinkDestroyEffect();
                    break;
                case DestructionEffect.Caerse:
                    // Añadimos el elemento a la cola de destrucción
                    m_manager.m_elementsBeingDestroyed.Add(this);
                    StartCoroutine(KnockOverDeathEffect());
                    break;
                default:
                    Debug.LogError("Efecto de destruccion no válido en el elemento destructible '" + gameObject.name + "'");
                    break;
            }
        }

        public void RegisterToDeath(Enemy enemyToRegister)
        {
            m_enemiesRegisteredToDestroyOnDeath.Add(enemyToRegister);
        }

        public void UnregisterToDeath(Enemy enemyToUnregister)
        {
            m_enemiesRegisteredToDestroyOnDeath.Remove(enemyToUnregister);
        }

        /// <summary>
        /// For each dependent enemy not already dying, picks a front or rear death depending on
        /// whether it faces the element. It then either turns flying enemies toward a carry point
        /// or slides grounded ones away from the element.
        /// </summary>
        protected void KillDependentEnemies()
        {
            for (int i = 0; i < m_enemiesRegisteredToDestroyOnDeath.Count; i++)
            {
                Enemy enemyDependent = m_enemiesRegisteredToDestroyOnDeath[i];

                if (!enemyDependent.m_haveBeginDie)
                {
                    Vector3 enemyDependentPos = enemyDependent.transform.position;
                    Vector3 destructibleElementPos = transform.position;
                    Vector3 enemyDependentForward = enemyDependent.transform.forward;

                    Vector3 dirToDestructibleElement = destructibleElementPos - enemyDependentPos;
                    dirToDestructibleElement.Normalize();
                    float forwardDot = Vector3.Dot(enemyDependentForward, dirToDestructibleElement);

                    Vector3 posToCarry = new Vector3();

                    // A dot product of 0 or more means the element is ahead of or beside the
                    // enemy's facing, so the front explosion death is used.
                    if (forwardDot >= 0)
                    {
                        enemyDependent.BeginDie("DieExplosionFront", m_lastAttackerId, onDestructibleDeath: true);
                        posToCarry = destructibleElementPos;
                    }
                    else
                    {
                        enemyDependent.BeginDie("DieExplosionRear", m_lastAttackerId, onDestructibleDeath: true);
                        // Mirrors the element's position through the enemy, giving a point
                        // directly behind the enemy and away from the element.
                        posToCarry = enemyDependentPos + (enemyDependentPos - destructibleElementPos);
                    }

                    // Empujar a los enemigos que si se pueden empujar
                    if (enemyDependent.m_data.m_flyAtDeath)
                    {
                        enemyDependent.transform.LookAt(posToCarry);
                    }
                    else
                    {
                        dirToDestructibleElement.y = 0;
                        // Slides away from the element by |400 - resistance| / 100 units on the
                        // flat plane. For example, resistance 100 gives 3 units and resistance 500
                        // gives 1 unit, still away from the element because of the absolute value.
                        Vector3 pushForce = enemyDependent.transform.position + (dirToDestructibleElement * -(Math.Abs(PushForce - enemyDependent.m_data.m_impactResistance) / 100));
                        // Pins the target height to the manager's enemy floor level, so a pushed
                        // enemy never ends up above or below the ground.
                        pushForce.y = m_manager.m_alturaSueloEnemigos;
                        enemyDependent.transform.DOMove(pushForce, 0.3f).SetEase(Ease.Linear).SetUpdate(UpdateType.Late);
                    }
                }
            }
        }

        /// <summary>
        /// Sinking distance is the collider's local Z size for a box, or the diameter for a sphere.
        /// Time is distance divided by sink speed, for example 4 / 2 = 2 s. The element needs a
        /// BoxCollider or a SphereCollider.
        /// </summary>
        protected void SinkDestroyEffect()
        {
            float sizeZ;

            if (GetComponent<BoxCollider>() != null)
            {
                sizeZ = GetComponent<BoxCollider>().size.z;
            }
            else
            {
                sizeZ = GetComponent<SphereCollider>().radius * 2;
            }

            float destroyTime = sizeZ / m_parameters.m_velocidadDeHundimiento;
            float newPosY = transform.position.y - sizeZ;

            InstantiateDeathParticles();

            // Sinking elements explode here at the start. DestroyElement skips the explosion for
            // Hundirse, so it happens only once.
            if (m_parameters.m_radioDeExplosion > 0)
            {
                ExplodeAtDeath();
            }

            if (m_parameters.m_objetoDestruido != null)
            {
                m_parameters.m_objetoDestruido.SetActive(true);
            }

            if (m_parameters.m_objetoDestruido2 != null)
            {
                m_parameters.m_objetoDestruido2.SetActive(true);
            }

            DestroyChildObjects();

            // Moving down and shaking both start at time 0 and run for the same time. When the
            // sequence completes, DestroyElement finishes the job.
            m_destructionSequence = DOTween.Sequence();
            m_destructionSequence.Insert(0, transform.DOMoveY(newPosY, destroyTime).SetEase(Ease.Linear));
            m_destructionSequence.Insert(0, transform.DOShakePosition(destroyTime, new Vector3(m_parameters.m_fuerzaTemblor, 0, m_parameters.m_fuerzaTemblor), 30, 25, false, false));
            m_destructionSequence.OnComplete(new TweenCallback(DestroyElement));

            // Lets Pause and Resume control the sequence. DestroyElement clears it.
            m_isInDestructionSequence = true;
        }

        protected void InstantiateDeathParticles()
        {
            if (m_parameters.m_particulasAlRomper != null)
            {
                GameObject deathParticles = ObjectPoolingManager.Instance.GetObject(m_parameters.m_particulasAlRomper);
                // A zero vector in the parameters means "no override" and places the particles on
                // the element. Because of this, the world origin itself cannot be chosen as a
                // position.
                if (m_parameters.m_posicionParticulasRomper == Vector3.zero)
                {
                    deathParticles.transform.position = transform.position;
                }
                else
                {
                    deathParticles.transform.position = m_parameters.m_posicionParticulasRomper;
                }
                deathParticles.transform.rotation = Quaternion.Euler(m_parameters.m_rotacionParticulasRomper);
                // Pooled particle instances may come back set to loop from burning use, so looping
                // is turned off for this one-shot burst.
                deathParticles.GetComponent<ParticleSystemInstance>().m_looping = false;
            }
        }

        /// <summary>
        /// The final step for every ending. The m_isDestroying guard makes repeated calls do
        /// nothing, because a sequence completion, a coroutine and a parent's DestroyChildObjects
        /// can all reach it.
        /// </summary>
        protected void DestroyElement()
        {
            if (m_isDestroying) return;

            // Matamos los enemigos que dependen de este destructible si van a hacer daño al caer
            if (m_parameters.m_destruccionDespuesDeTumbarse)
            {
                KillDependentEnemies();
            }

            m_isInDestructionSequence = false;
            m_isDestroying = true;

            // Kills the hit tweens so their callbacks and updates cannot touch the materials or
            // transform after removal.
            if (m_blinkTweens != null)
            {
                for (int i = 0; i < m_blinkTweens.Length; i++)
                {
                    m_blinkTweens[i].Kill(false);
                }
            }

            m_shakeTween.Kill(false);
            if (m_parameters.m_efectoDestruccion != DestructionEffect.Hundirse)
            {
                transform.localPosition = m_originalPosition;
            }

            // Effects that happen when the tipping element lands. For elements that damage on
            // landing, this second hit uses the widened area, while the first hit at the start of
            // the fall did not.
            if (m_parameters.m_efectoDestruccion == DestructionEffect.Caerse)
            {
                if (m_parameters.m_temblorCamaraAlCaer)
                {
                    CameraShake.Instance.Shake(m_parameters.m_duracionPrimerTemblorCamara, m_parameters.m_fuerzaPrimerTemblorCamara);
                }

                if (m_parameters.m_sonidoAlCaer != null)
                {
                    AudioManager.Instance.Play(this, m_parameters.m_sonidoAlCaer, true, transform);
                }

                if (m_parameters.m_particulasAlCaer != null)
                {
                    GameObject deathParticles = ObjectPoolingManager.Instance.GetObject(m_parameters.m_particulasAlCaer);
                    if (m_parameters.m_posicionParticulasCaer == Vector3.zero)
                    {
                        deathParticles.transform.position = transform.position;
                    }
                    else
                    {
                        deathParticles.transform.position = m_parameters.m_posicionParticulasCaer;
                    }
                    deathParticles.transform.rotation = Quaternion.Euler(m_parameters.m_rotacionParticulasCaer);
                }

                if (m_parameters.m_haceDanyoAlCaer)
                {
                    DamageAtDeath();
                }
            }

            // Efecto de destrucción
            if (m_parameters.m_efectoDestruccion == DestructionEffect.Ninguno)
            {
                InstantiateDeathParticles();
            }
            else
            {
                // Quitamos este de la lista de destructibles que están siendo destruidos por el manager
                m_manager.m_elementsBeingDestroyed.Remove(this);
            }

            // Sinking elements already exploded when they started sinking, so only the other
            // endings explode here.
            if (m_parameters.m_radioDeExplosion > 0 && m_parameters.m_efectoDestruccion != DestructionEffect.Hundirse)
            {
                ExplodeAtDeath();
            }

            // Mostrar mesh del objeto destruido o ocultar este objeto
            if (m_parameters.m_tiempoParaEnsenyarLaMeshDestruida > 0 && m_parameters.m_objetoDestruido != null &&
            m_parameters.m_efectoDestruccion != DestructionEffect.Hundirse)
            {
                m_waitingToShowDestroyedMesh = true;
                StartCoroutine(ShowDestroyedMeshesInTime());
            }
            else
            {
                if (m_parameters.m_objetoDestruido != null)
                {
                    m_parameters.m_objetoDestruido.SetActive(true);
                }

                if (m_parameters.m_objetoDestruido2 != null)
                {
                    m_parameters.m_objetoDestruido2.SetActive(true);
                }
            }

            if (!string.IsNullOrEmpty(m_parameters.m_nombreEventoDestruccion))
            {
                EventManager.Instance.SearchForEvent(m_parameters.m_nombreEventoDestruccion);
            }

            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }

            SceneParticleSystemManager.Instance.NotifyDestructibleElementDeath(gameObject.name);

            // Only the immediate ending removes children here. The sink and fall endings already
            // did it when they started.
            if (m_parameters.m_efectoDestruccion == DestructionEffect.Ninguno)
            {
                DestroyChildObjects();
            }

            // Unity performs Destroy at the end of the frame, so the rest of this method still
            // runs on this object.
            if (m_parameters.m_esconderMeshAlDestruir && !m_waitingToShowDestroyedMesh)
            {
                Destroy(gameObject);
            }

            if (m_parameters.m_modificaLimitesNivel)
            {
                ChangeLevelLimits();
            }

            // Credits the burner for fire kills and the last attacker otherwise. Id 0 counts for
            // P1 and any other id counts for P2.
            if (m_lastDamageTypeReceived == DamageType.Fire)
            {
                if (m_lastBurningAttackerId == 0)
                {
                    m_currentDestroyedDestructibleElementsP1.Value++;
                }
                else
                {
                    m_currentDestroyedDestructibleElementsP2.Value++;
                }
            }
            else
            {
                if (m_lastAttackerId == 0)
                {
                    m_currentDestroyedDestructibleElementsP1.Value++;
                }
                else
                {
                    m_currentDestroyedDestructibleElementsP2.Value++;
                }
            }
        }

        /// <summary>
        /// Handles each listed child by its type. A child destructible is either finished silently
        /// or fully destroyed with effects, depending on its own flag. An enemy is killed, and any
        /// other object is destroyed. Null entries are skipped.
        /// </summary>
        protected void DestroyChildObjects()
        {
            for (int i = 0; i < m_parameters.m_objetosHijos.Length; i++)
            {
                if (m_parameters.m_objetosHijos[i] != null)
                {
                    if (m_parameters.m_objetosHijos[i].GetComponent<DestructibleElement>() != null)
                    {
                        if (m_parameters.m_objetosHijos[i].GetComponent<DestructibleElement>().m_parameters.m_sinEfectosAlDestruirsePorElPadre)
                        {
                            m_parameters.m_objetosHijos[i].GetComponent<DestructibleElement>().DestroyElement();
                        }
                        else
                        {
                            m_parameters.m_objetosHijos[i].GetComponent<DestructibleElement>().StartDestruction();
                        }
                    }
                    else if (m_parameters.m_objetosHijos[i].GetComponent<Enemy>() != null)
                    {
                        m_parameters.m_objetosHijos[i].GetComponent<Enemy>().KillEnemy(false);
                    }
                    else
                    {
                        Destroy(m_parameters.m_objetosHijos[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Fire-type explosions when the fire flag is set, otherwise frontal bomb damage. The
        /// sphere version always pushes with PushForce, while the box version uses the configured
        /// push and this element's rotation.
        /// </summary>
        protected void ExplodeAtDeath()
        {
            DamageType damageType = DamageType.BombFrontal;

            if (m_parameters.m_haceDanyoFuego)
            {
                damageType = DamageType.Fire;
            }

            // Hacer explsión normal o cuadrada
            if (m_parameters.m_explotaComoEsfera)
            {
                Explosion.MakeExplosion(m_parameters.m_radioDeExplosion, transform.position, m_layerMask, damageType, m_parameters.m_danyoAlExplotar, PushForce, m_lastAttackerId);
            }
            else
            {
                Explosion.MakeBoxExplosion(m_parameters.m_radioDeExplosion, transform.position, transform.rotation, m_layerMask, damageType, m_parameters.m_danyoAlExplotar, m_parameters.m_poderDeEmpujeDeExplosion, m_lastAttackerId);
            }
        }

        /// <summary>
        /// Deals 1000 damage to every IDamageable found in an overlap box built from this object's
        /// BoxCollider. expandDamage allows the wide-area option, and the tip-over start passes
        /// false.
        /// </summary>
        protected void DamageAtDeath(bool expandDamage = true)
        {
            BoxCollider boxCollider = GetComponent<BoxCollider>();

            // Cambiamos el tamaño para que les de daño incluso estando inclinados
            if (m_parameters.m_areaDeDanyoAmplia && expandDamage && boxCollider != null)
            {
                // Temporarily scales X and Y by 10, for example 2×3×5 becomes 20×30×5, so targets
                // next to a tilted element are still hit. The matching ×0.1 below puts the size
                // back.
                boxCollider.size = new Vector3(boxCollider.size.x * 10, boxCollider.size.y * 10, boxCollider.size.z);
            }

            if (boxCollider != null)
            {
                Collider[] hitColliders = Physics.OverlapBox(transform.position + boxCollider.center, boxCollider.size, transform.rotation, m_layerMask);

                // Paramos los enemigos que hay alredededor
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    IDamageable enemy = hitColliders[i].GetComponent<IDamageable>();

                    if (enemy != null)
                    {
                        Debug.Log("Danyo por caida a " + hitColliders[i].name + " del enemigo " + hitColliders[i].transform.root.name);

                        // A target behind the element on world Z, meaning the element has the
                        // greater Z, takes rear bomb damage. Otherwise it takes frontal damage.
                        if ((transform.position - hitColliders[i].transform.position).z > 0)
                        {
                            enemy.TakeDamage(DamageType.BombRear, 1000, default, m_lastAttackerId);
                        }
                        else
                        {
                            enemy.TakeDamage(DamageType.BombFrontal, 1000, default, m_lastAttackerId);
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("El elemento " + this.name + " intenta hacer danyo al caer pero no tiene collider");
            }

            // Volvemos el tamaño a normal
            if (m_parameters.m_areaDeDanyoAmplia && expandDamage && boxCollider != null)
            {
                boxCollider.size = new Vector3(boxCollider.size.x * 0.1f, boxCollider.size.y * 0.1f, boxCollider.size.z);
            }
        }

        /// <summary>
        /// Turns off only the colliders on this GameObject, not those on its children, and keeps
        /// them in m_colliders.
        /// </summary>
        protected void DisableColliders()
        {
            m_colliders = GetComponents<Collider>();
            for (int i = 0; i < m_colliders.Length; i++)
            {
                m_colliders[i].enabled = false;
            }
        }

        #endregion

        #region Effects

        /// <summary>
        /// Restarts the shake and flash only when they are not already playing, so rapid hits do
        /// not stack or cut them short.
        /// </summary>
        protected void RecieveImpact()
        {
            if (m_shakeTween != null)
            {
                if (!m_isShaking)
                {
                    m_isShaking = true;
                    m_shakeTween.Restart();
                }
            }

            if (m_parameters.m_brillarAlImpactar)
            {
                if (!m_isBlinking)
                {
                    m_isBlinking = true;
                    for (int i = 0; i < m_blinkTweens.Length; i++)
                    {
                        m_blinkTweens[i].Restart();
                    }
                }
            }

            // Sonido
            if (m_parameters.m_sonidosImpacto.Count > 0)
            {
                // Picks uniformly from the list, including any null padding added on enable, which
                // gives a silent hit.
                AudioData soundToPlay = m_parameters.m_sonidosImpacto[UnityEngine.Random.Range(0, m_parameters.m_sonidosImpacto.Count)];
                if (soundToPlay != null)
                {
                    AudioManager.Instance.Play(this, soundToPlay, true, transform, Vector3.up * 0.5f);
                }
            }
        }

        protected void SpawnItem(int attackerId)
        {
            if (m_parameters.m_item)
            {
                // r falls in 0 to 99 and the item appears when r is below the clamped probability.
                // For example, 25 spawns the item about a quarter of the time, 100 always spawns
                // it, and 0 never does.
                float r = UnityEngine.Random.value * 99;

                float clampedItemProbability = Mathf.Clamp(m_parameters.m_item.m_probabilidadAparicion.Value, 0, 100);

                if (r < clampedItemProbability)
                {
                    GameObject itemInstance = ObjectPoolingManager.Instance.GetObject(m_parameters.m_item.gameObject);
                    itemInstance.transform.position = transform.position;
                    Item itemInst = itemInstance.GetComponent<Item>();
                    itemInst.InstantiateItem(attackerId);
                }
            }
        }

        /// <summary>
        /// Can only widen the level. The x value raises the right limit if it is larger, and the y
        /// value lowers the left limit if it is smaller.
        /// </summary>
        protected void ChangeLevelLimits()
        {
            if (m_parameters.m_nuevosLimitesNivel.x > LevelManager.Instance.m_currentsceneXMax)
            {
                LevelManager.Instance.m_currentsceneXMax = m_parameters.m_nuevosLimitesNivel.x;
            }

            if (m_parameters.m_nuevosLimitesNivel.y < LevelManager.Instance.m_currentsceneXMin)
            {
                LevelManager.Instance.m_currentsceneXMin = m_parameters.m_nuevosLimitesNivel.y;
            }
        }

        /// <summary>
        /// OnComplete callback of each flash tween. All flash tweens share the same length, so they
        /// finish together.
        /// </summary>
        protected void StopBlinking()
        {
            m_isBlinking = false;
        }

        protected void StopShaking()
        {
            m_isShaking = false;
        }

        [Button("RestarEnergia")]
        protected void ImpactEffect()
        {
            m_parameters.m_energia--;

            // Comprobar si el elemento se rompe o nó
            if (m_parameters.m_energia <= 0)
            {
                StartDestruction();
            }
            else
            {
                RecieveImpact();
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Deals m_danyoQuemadoPorSegundo, truncated to an int, once per unpaused second until the
        /// duration runs out. For example, a duration of 2.5 gives ticks at 2.5, 1.5 and 0.5, so
        /// three ticks, and 2.7 damage counts as 2.
        /// </summary>
        protected IEnumerator Burn()
        {
            m_isBurning = true;
            m_burningRemainingTime = m_parameters.m_duracionDeQuemado;

            if (m_parameters.m_particulasArder != null)
            {
                m_currentBurningParticles = ObjectPoolingManager.Instance.GetObject(m_parameters.m_particulasArder);

                if (m_parameters.m_posicionParticulasArder == Vector3.zero)
                {
                    m_currentBurningParticles.transform.position = this.transform.position;
                }
                else
                {
                    m_currentBurningParticles.transform.position = m_parameters.m_posicionParticulasArder;
                }

                m_currentBurningParticles.transform.rotation = Quaternion.Euler(m_parameters.m_rotacionParticulasArder);
                // Parented so the looping fire follows the element. Every exit path detaches it
                // again before turning it off.
                m_currentBurningParticles.transform.SetParent(this.transform);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().m_looping = true;

                Debug.Log(this.name + " instancia partícula de arder " + m_currentBurningParticles.name);
            }

            while (m_isBurning && m_burningRemainingTime > 0)
            {
                yield return WaitForSecondsWithPause(1);

                // The tick goes through TakeDamage, so burning can destroy the element.
                // StartDestruction then clears m_isBurning, which ends this loop.
                TakeDamage(DamageType.Normal, (int)m_parameters.m_danyoQuemadoPorSegundo, 0, m_lastBurningAttackerId);
                m_burningRemainingTime--;

                yield return null;
            }

            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }

            Debug.Log(this.name + " ya no se está quemando");
            m_isBurning = false;
            yield return null;
        }

        /// <summary>
        /// Tips the element over around a configured axis with an accelerating angular speed until
        /// it reaches the limit angle, and then finishes through DestroyElement. Children, break
        /// particles and an unwidened damage hit happen at the start.
        /// </summary>
        protected IEnumerator KnockOverDeathEffect()
        {
            DestroyChildObjects();

            InstantiateDeathParticles();

            if (m_parameters.m_haceDanyoAlCaer)
            {
                DamageAtDeath(false);
            }

            Vector3 rotationAxis;
            // Axis is written as text. Any value other than the six listed falls back to negative
            // X.
            switch (m_parameters.m_ejeDeRotacionDestruccion)
            {
                case "x":
                    rotationAxis = Vector3.right;
                    break;
                case "y":
                    rotationAxis = Vector3.up;
                    break;
                case "z":
                    rotationAxis = Vector3.forward;
                    break;
                case "-x":
                    rotationAxis = Vector3.left;
                    break;
                case "-y":
                    rotationAxis = Vector3.down;
                    break;
                case "-z":
                    rotationAxis = Vector3.back;
                    break;
                default:
                    rotationAxis = Vector3.left;
                    break;
            }

            float currentVelocity = m_parameters.m_velocidadRotacionDestruccion;
            float currentDegrees = 0;


            while (currentDegrees < m_parameters.m_limiteDeRotacionDestruccion)
            {
                if (!m_isPaused.Value)
                {
                    // The speed in degrees per second grows by the acceleration each frame, and
                    // the total turned angle is the running sum of speed multiplied by frame time.
                    currentVelocity += m_parameters.m_aceleracionRotacionDestruccion * Time.deltaTime;
                    currentDegrees += currentVelocity * Time.deltaTime;

                    if (currentDegrees > m_parameters.m_limiteDeRotacionDestruccion)
                    {
                        // Trims the last step so the total rotation lands exactly on the limit.
                        // For example, with limit 90, 85 already turned and a 10-degree step, it
                        // rotates 10 - 5 = 5 degrees.
                        transform.Rotate(rotationAxis, currentVelocity * Time.deltaTime - (currentDegrees - m_parameters.m_limiteDeRotacionDestruccion));
                    }
                    else
                    {
                        transform.Rotate(rotationAxis, currentVelocity * Time.deltaTime);
                    }
                }

                yield return null;
            }

            DestroyElement();

            yield return null;
        }

        /// <summary>
        /// Started only when m_objetoDestruido is set, so the first SetActive has a target. The
        /// object is removed here instead of in DestroyElement.
        /// </summary>
        protected IEnumerator ShowDestroyedMeshesInTime()
        {
            yield return WaitForSecondsWithPause(m_parameters.m_tiempoParaEnsenyarLaMeshDestruida);

            m_parameters.m_objetoDestruido.SetActive(true);

            if (m_parameters.m_objetoDestruido2 != null)
            {
                m_parameters.m_objetoDestruido2.SetActive(true);
            }

            m_waitingToShowDestroyedMesh = false;

            if (m_parameters.m_esconderMeshAlDestruir)
            {
                Destroy(gameObject);
            }

            yield return null;
        }

        /// <summary>
        /// Countdown started on enable when the auto-destruction time is positive. StartDestruction
        /// stops it if destruction happens first.
        /// </summary>
        protected IEnumerator AutoDestruction()
        {
            yield return WaitForSecondsWithPauseAndTimer(m_parameters.m_tiempoAutoDestruccion);

            StartDestruction();

            yield return null;
        }

        /// <summary>
        /// Runs the wait as a nested coroutine on this component. A caller that yields the returned
        /// Coroutine resumes after the pause-aware delay ends.
        /// </summary>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Waits one frame before each subtraction, so even a zero time lasts at least one frame.
        /// Paused frames do not count. For example, 1 s at 60 fps takes about 60 unpaused frames,
        /// followed by an end-of-frame wait.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while (time > 0)
            {
                yield return null;

                if (!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        public Coroutine WaitForSecondsWithPauseAndTimer(float time)
        {
            return StartCoroutine(PauseWithTimerRoutine(time));
        }

        /// <summary>
        /// Same as PauseRoutine, but time also stands still while m_timerCanCount is false.
        /// </summary>
        public IEnumerator PauseWithTimerRoutine(float time)
        {
            while (time > 0)
            {
                yield return null;

                if (!m_isPaused.Value && m_timerCanCount.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        #endregion
    }
}
