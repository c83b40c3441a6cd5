/*
 * Runs a boss enemy as a two-level state machine. SelectNewAvailableState reads the current
 * behaviour state and the remaining-energy fraction, picks the next behaviour, and calls SetState.
 * SetState stops every coroutine on the component and starts the one coroutine for a concrete
 * action: walking, cutting or pulling out and throwing a tree, throwing the axe, firing missiles,
 * taking off, flying or landing. Each action coroutine ends by calling SetState or
 * SelectNewAvailableState, so actions chain until Die. Updating advances per-frame damage and
 * tree-restore timers. RestEnergy subtracts damage, updates the boss energy panel and calls Die
 * once energy reaches zero or less.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Velberen.ZPIW.UI;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Entities.Enemies
{
    /// <summary>
    /// Phases ST_1 to ST_4 unlock as energy drops below the m_minimaVida* fractions of
    /// m_startingEnergy, and hits arrive through RestEnergy and OnShotReceived.
    /// </summary>
    public class Lenador : Enemy
    {
        /// <summary>
        /// OnEnable copies this into m_projectilesManager, which is then handed to every missile,
        /// axe and tree this boss launches.
        /// </summary>
        [Sirenix.OdinInspector.Title("Leñador Data:")]
        public ProjectilesManager m_managerProyectiles;
        
        /// <summary>
        /// Tree that the boss walks to and cuts in slices. Its m_currentRodajasCount gates cutting:
        /// 3 or more skips the walk, and a negative value ends the cutting loop.
        /// </summary>
        public ArbolTalable m_arbolTalable;
        /// <summary>
        /// Reloaded into m_currentEnergy on enable. It is also the denominator of the health
        /// fraction, so every threshold below is relative to it.
        /// </summary>
        public int m_startingEnergy = 800;
        public float m_sobrecargaDanyoArma = 1.5f;
        public float m_distanciaAgarrarArbol = 3.65f;
        /// <summary>
        /// Passed to the cut-down tree to get the spot the boss walks to before cutting.
        /// </summary>
        public float m_distanciaCortarRodaja = 5f;
        /// <summary>
        /// Per-tree restore countdowns: index 0 for m_arbolArrancable1 and index 1 for
        /// m_arbolArrancable2. Any value at or below zero is idle. Removing a tree sets its entry
        /// to 3 seconds, and UpdatePullOutTrees counts it down.
        /// </summary>
        public float[] m_pullOutTreeRestoreTimers = {-1f,-1f};

        /// <summary>
        /// Tree held in the hands. It is shown after a pull-out and cloned as the thrown
        /// projectile, then hidden again.
        /// </summary>
        public GameObject m_arbolArrancado;
        /// <summary>
        /// Standing trees the boss can pull out. Their activeInHierarchy state decides which one is
        /// chosen next.
        /// </summary>
        public GameObject m_arbolArrancable1;
        public GameObject m_arbolArrancable2;
        public GameObject m_rodajaArbol;
        /// <summary>
        /// Hand-held missile. It is flashed visible, hidden, and then cloned once per shot.
        /// </summary>
        public GameObject m_misiles;
        /// <summary>
        /// Axe in the hand. It is also the template for the thrown copy, and ActiveHacha re-enables
        /// it every frame while m_isHachaActive is true.
        /// </summary>
        public GameObject m_hacha;

        /// <summary>
        /// x and y are the bounds of an int Random.Range, so y is exclusive. For example, (3,6)
        /// gives 3, 4 or 5 missiles per volley.
        /// </summary>
        public Vector2 m_rangoCantidadDeMisiles;

        /// <summary>
        /// Walking targets picked at random. The chosen index is appended to a camera event name,
        /// so each index needs a matching camera event.
        /// </summary>
        public Vector3[] m_posicionesCaminando;
        /// <summary>
        /// Flying targets picked at random. The index is also sent to the animator and to a camera
        /// event name.
        /// </summary>
        public Vector3[] m_posicionesVolando;
        public AudioData m_sonidoMorir;
        public AudioData m_sonidoDespegar;
        public AudioData m_sonidoVolar;
        public AudioData m_sonidoRugir;
        public AudioData m_sonidoAterrizado;
        public AudioData m_sonidoAterrizar;
        public AudioData m_sonidoFinDisparoDeMisiles;
        
        /// <summary>
        /// Fractions of m_startingEnergy. With 800 starting energy, phase 1 keeps looping while
        /// energy is at least 680, phase 2 at least 480, phase 3 at least 280, and airborne
        /// shooting without landing at least 160.
        /// </summary>
        public float m_minimaVidaLanzarTroncos = 0.85f;
        public float m_minimaVidaLanzarTroncosRdando = 0.6f;
        public float m_minimaVidaLanzarCohetesSuelo = 0.35f;
        public float m_minimaVidaLanzarCohetesVolando = 0.2f;

        public string m_eventoAlTerminarLanzarArboles  = "LenadorTerminarLanzarArboles";

        public GameObject m_particulasMorir;
        public GameObject m_particulasArrancarArbol;
        public GameObject m_particulasAlCortarArbol;
        public GameObject m_particulasAlAparecerArbol;
        public GameObject m_particulasAlAterrizar;
        public GameObject m_particulasDelJetPack;
        public GameObject m_particulasExplotarCuerpo;
        public Transform m_leftJetPackOrientedPoint;
        public Transform m_rightJetPackOrientedPoint;

        /// <summary>
        /// Looked up by name on enable. It receives the energy total and every damage amount.
        /// </summary>
        private BossEnergyPanel m_lenadorEnergyPanel;
        private int m_currentEnergy;
        private int m_currentWalkingPositionId;
        
        //IDLE
        private float m_minTimeToAppearAxe;
        private float m_maxTimeToAppearAxe;
        private float m_minTimeToThrowMissile;
        private float m_maxTimeToThrowMissile;
        private float m_currentTimeToSetNewState;
        /// <summary>
        /// Index of the next tree to pull out: 0 is m_arbolArrancable1, 1 is m_arbolArrancable2,
        /// and -1 means none is available.
        /// </summary>
        private int m_currentPullOutTree;
        private int m_currentFlyingPositionIndex;
        private int m_currentGroundPositionIndex;
        /// <summary>
        /// Delay between the roar animation trigger and the roar sound in UpdateIdle.
        /// </summary>
        private float m_timeToDoGruntSound;
        /// <summary>
        /// Set false in UpdateFlying and true again in UpdateLanded. While false, a volley waits an
        /// extra 0.8 s before the first missile.
        /// </summary>
        private bool m_isOnGround;
        /// <summary>
        /// Set in UpdateFlying or UpdateLanding. UpdateStoppingFromFlying reads it to choose its
        /// wait.
        /// </summary>
        private FlyingDirection m_currentFlyingDirection;
        /// <summary>
        /// Volley size, rolled in UpdateStartShootingMissiles and consumed by
        /// UpdateShootingMissiles.
        /// </summary>
        private int m_remainingMissilesToShot;
        private float m_timeToLaunchMissile;
        private float m_previousLaunchMissileAnimationTime;
        /// <summary>
        /// Reset to zero on every shot received. While it stays under 0.5 s, m_timeReceivingDamage
        /// keeps growing.
        /// </summary>
        private float m_timeSinceLastReceiveShoot;
        private float m_timeReceivingDamage;
        /// <summary>
        /// Counts repeats of move-and-shoot loops in phases 3 and 4. It is reset to 1 when a loop
        /// ends.
        /// </summary>
        private int m_loopStateCount;

        [HideInInspector]
        public float m_remainingTimeToAppearsCutTree;
        public float m_animationTimeToLaunchMissile;

        [Range(0,2)]
        private int m_currentCutsTree;
        /// <summary>
        /// Index of the current flying position, or -1 while grounded.
        /// </summary>
        private int m_currentVolandoPosition;
        /// <summary>
        /// Cleared when the axe is thrown, which stops ActiveHacha from showing the hand axe again.
        /// OnEnable sets it back to true.
        /// </summary>
        private bool m_isHachaActive;

        /// <summary>
        /// Phase-level step that SelectNewAvailableState switches on to choose the following
        /// action.
        /// </summary>
        private LenadorBehaviourState m_currentBehaviourState;
        /// <summary>
        /// Concrete action currently running. OnShotReceived and the player-destroy callbacks read
        /// it to decide whether to interrupt.
        /// </summary>
        private LenadorState m_currentStateLenador;
        /// <summary>
        /// True only during the roar part of UpdateIdle, which suppresses the damage reaction in
        /// IDLE.
        /// </summary>
        private bool m_isDoingGrunt = false;

        /// <summary>
        /// ST_n prefixes group steps by fight phase. The boss never moves back to an earlier phase.
        /// </summary>
        private enum LenadorBehaviourState
        {
            ST_1_GRUNT
            ,ST_1_CUT_DOWN_TREE
            ,ST_1_THROW_AXE
            ,ST_2_GRUNT
            ,ST_2_LAUNCH_TREE
            ,ST_3_GRUNT
            ,ST_3_SHOOT 
            ,ST_3_MOVE 
            ,ST_4_TAKE_OFF
            ,ST_4_SHOOT_ON_AIR
            ,ST_4_MOVE_ON_AIR
            ,ST_4_LAND
            ,ST_4_SHOOT_ON_GROUND
            ,ST_4_MOVE_ON_GROUND
        }

        /// <summary>
        /// Concrete actions started by SetState. UNDEFINED is assigned on death so no interrupt
        /// check matches afterwards.
        /// </summary>
        private enum LenadorState
        {
            IDLE
            ,GOING_FOR_PULL_OUT_TREE
            ,LAUNCHING_TREE
            ,GOING_FOR_CUT_DOWN_TREE
            ,CUTTING_DOWN_TREE
            ,THROW_AXE
            ,WALKING_TO_ANOTHER_POINT
            ,TAKING_OFF
            ,FLYING_IDLE
            ,FLYING
            ,STOPPING_FROM_FLYING
            ,LANDING
            ,LANDED
            ,START_SHOOTING_MISSILES
            ,SHOOTING_MISSILES
            ,END_SHOOTING_MISSILES
            ,UNDEFINED
        }   

        /// <summary>
        /// UpdateFlying and UpdateLanding map these to the animator int "FlyingDirection": Up 1,
        /// Right 2, Down 3, Left 4.
        /// </summary>
        private enum FlyingDirection
        {
            Up
            ,Down
            ,Left
            ,Right
            ,Undefined
        }

        /// <summary>
        /// Resets all fight state to phase 1 and starts Intro, which gives the first order after
        /// its delay. Energy and the panel are initialised before the intro runs.
        /// </summary>
        private void OnEnable()
        {
            base.OnEnable();
            
            m_projectilesManager = m_managerProyectiles;

            m_lenadorEnergyPanel = (UIBossesEnergyController.Instance.GetScreen("LenadorEnergyPanel") as BossEnergyPanel);
            m_currentEnergy = m_startingEnergy;
            m_lenadorEnergyPanel.SetEnergyParameters("lenador", m_currentEnergy);
            m_timeToDoGruntSound = 0.25f;
            m_currentPullOutTree = 0;
            m_isOnGround = true;
            // -1 marks "not at a flying position".
            m_currentVolandoPosition = -1;

            m_animator.SetBool("IsOnGround", true);
            m_rotationSpeed = 600;
            m_isHachaActive = true;
            // Combined with Intro calling StartGrunt, the fight opens with a roar and then goes to
            // tree cutting.
            m_currentBehaviourState = LenadorBehaviourState.ST_1_GRUNT;
            m_currentWalkingPositionId = -1;

            StartCoroutine(Intro());
        }

        /// <summary>
        /// Accumulates how long the boss has been hit without a pause of 0.5 s. For example, hits
        /// every 0.3 s keep the gap under 0.5, so m_timeReceivingDamage reaches 2 after two seconds
        /// and the next hit can play DamageReceived. A 0.5 s gap resets it to zero.
        /// </summary>
        public override void Updating()
        {
            base.Updating();

            m_timeSinceLastReceiveShoot += Time.deltaTime;
            if(m_timeSinceLastReceiveShoot < 0.5f)
            {
                m_timeReceivingDamage += Time.deltaTime;
            }
            else
            {
                m_timeReceivingDamage=0;
            }

            // Tree timers advance only in the phases that use them; each method checks the
            // behaviour state itself.
            UpdateCutDownTree();
            UpdatePullOutTrees();
            // Re-shows the hand axe each frame until it has been thrown.
            ActiveHacha();
        }

        #region STATES

        /// <summary>
        /// Entry point for every action. It stops all coroutines this component runs, including
        /// GoToPosition, CinematicState and the caller itself, so callers make it their last
        /// meaningful step. Facing defaults to the movement direction and immunity is cleared, so
        /// states that need immunity set it inside their coroutine.
        /// </summary>
        private void SetState(LenadorState state)
        {
            StopAllCoroutines();
            StopBurning();

            m_mirarEnDireccion = true;
            m_isInmune = false;

            switch (state)
            {
                case LenadorState.IDLE:
                    m_mirarEnDireccion = false;
                    m_mirarAlJugador = true;
                    SetPlayerTransform();
                    m_currentStateLenador = LenadorState.IDLE;
                
                    StartCoroutine(UpdateIdle());
                    break;

                case LenadorState.GOING_FOR_PULL_OUT_TREE:
                    // With no tree available, it falls back to choosing the next behaviour instead
                    // of walking.
                    if(m_currentPullOutTree < 0)
                    {
                        SelectNewAvailableState();
                        break;
                    }
                    m_mirarEnDireccion = true;
                    m_mirarAlJugador = false;
                    m_currentStateLenador = LenadorState.GOING_FOR_PULL_OUT_TREE;

                    StartCoroutine(UpdateGoingForPullOutTree());
                    break;
            
                case LenadorState.LAUNCHING_TREE:
                    m_currentStateLenador = LenadorState.LAUNCHING_TREE;
                    m_mirarAlJugador = true;
                    m_mirarEnDireccion = false;
                
                    StartCoroutine(UpdateLaunchingTree());
                    break;
                
                case LenadorState.GOING_FOR_CUT_DOWN_TREE:
                    // When the slice count is already 3 or more, no cutting walk starts and the
                    // next behaviour is chosen instead.
                    if(m_arbolTalable.m_currentRodajasCount >= 3)
                    {
                        SelectNewAvailableState();
                        break;
                    }

                    m_mirarEnDireccion = true;
                    m_mirarAlJugador = false;
                    m_currentStateLenador = LenadorState.GOING_FOR_CUT_DOWN_TREE;

                    StartCoroutine(UpdateGoingForCutDownTree());
                    break;
                
                case LenadorState.CUTTING_DOWN_TREE:
                    m_currentStateLenador = LenadorState.CUTTING_DOWN_TREE;
                    StartCoroutine(UpdateCuttingDownTree());
                    break;
                
                case LenadorState.THROW_AXE:
                    m_currentStateLenador = LenadorState.THROW_AXE;
                    m_mirarAlJugador = true;
                    m_mirarEnDireccion = false;
                    StartCoroutine(UpdateThrowAxe());
                    break;
                
                case LenadorState.WALKING_TO_ANOTHER_POINT:
                    m_currentStateLenador = LenadorState.WALKING_TO_ANOTHER_POINT;
                    StartCoroutine(UpdateWalkingToAnotherPoint());
                    break;

                case LenadorState.START_SHOOTING_MISSILES:
                    m_currentStateLenador = LenadorState.START_SHOOTING_MISSILES;
                    StartCoroutine(UpdateStartShootingMissiles());
                    break;
            
                case LenadorState.SHOOTING_MISSILES:
                    m_currentStateLenador = LenadorState.SHOOTING_MISSILES;
                    StartCoroutine(UpdateShootingMissiles());
                    break;
            
                case LenadorState.END_SHOOTING_MISSILES:
                    m_currentStateLenador = LenadorState.END_SHOOTING_MISSILES;
                    StartCoroutine(UpdateEndShootingMissiles());
                    break;
            
                case LenadorState.TAKING_OFF:
                    m_currentStateLenador = LenadorState.TAKING_OFF;
                    StartCoroutine(UpdateTakingOff());
                    break;
            
                case LenadorState.FLYING:
                    m_currentStateLenador = LenadorState.FLYING;
                    StartCoroutine(UpdateFlying());
                    break;

                case LenadorState.STOPPING_FROM_FLYING:
                    m_currentStateLenador = LenadorState.STOPPING_FROM_FLYING;
                    StartCoroutine(UpdateStoppingFromFlying());
                    break;
                
                case LenadorState.LANDING:
                    m_currentStateLenador = LenadorState.LANDING;
                    StartCoroutine(UpdateLanding());
                    break;
            
                case LenadorState.LANDED:
                    m_currentStateLenador = LenadorState.LANDED;
                    StartCoroutine(UpdateLanded());
                    break;
            }
        }

        /// <summary>
        /// Called when an action finishes, to advance the phase-level step and start the next
        /// action. Phase 1 alternates roar and cutting; phase 2 pulls out and throws trees with
        /// random roars; phase 3 alternates walking and missile volleys; phase 4 flies and shoots,
        /// landing only below the last threshold. Thresholds are checked only when a step that
        /// tests them comes up, so damage takes effect at the next decision.
        /// </summary>
        private void SelectNewAvailableState()
        {
            // Health fraction used by every threshold below.
            float percentageActualLife = (float)m_currentEnergy / (float)m_startingEnergy;

            switch (m_currentBehaviourState)
            {
                case LenadorBehaviourState.ST_1_GRUNT:
                m_currentBehaviourState = LenadorBehaviourState.ST_1_CUT_DOWN_TREE;
                SetState(LenadorState.GOING_FOR_CUT_DOWN_TREE);
                break;

                case LenadorBehaviourState.ST_1_CUT_DOWN_TREE:
                // Above the threshold it loops back to the roar. Below it the boss throws the axe
                // once, which leads into phase 2.
                if(percentageActualLife >= m_minimaVidaLanzarTroncos)
                {
                    m_loopStateCount = 1;
                    m_currentBehaviourState = LenadorBehaviourState.ST_1_GRUNT;
                    SetState(LenadorState.IDLE);
                }
                else
                {
                    m_currentBehaviourState = LenadorBehaviourState.ST_1_THROW_AXE;
                    SetState(LenadorState.THROW_AXE);
                }
                break;

                case LenadorBehaviourState.ST_1_THROW_AXE:
                m_loopStateCount = 1;
                m_currentBehaviourState = LenadorBehaviourState.ST_2_LAUNCH_TREE;
                SetState(LenadorState.GOING_FOR_PULL_OUT_TREE);
                break;

                case LenadorBehaviourState.ST_2_GRUNT:
                m_currentBehaviourState = LenadorBehaviourState.ST_2_LAUNCH_TREE;
                SetState(LenadorState.GOING_FOR_PULL_OUT_TREE);
                break;

                case LenadorBehaviourState.ST_2_LAUNCH_TREE:
                if(percentageActualLife >= m_minimaVidaLanzarTroncosRdando)
                {
                    // Fair coin flip: either throw another tree straight away or roar first.
                    int heLaunch = Random.value > 0.5f ? 1 : 0;
                    if(heLaunch == 1)
                    {
                        m_currentBehaviourState = LenadorBehaviourState.ST_2_LAUNCH_TREE;
                        SetState(LenadorState.GOING_FOR_PULL_OUT_TREE);
                    }
                    else
                    {
                        m_currentBehaviourState = LenadorBehaviourState.ST_2_GRUNT;
                        StartGrunt();
                    }
                }
                else
                {
                    // Phase 3 starts through the cinematic, which ends by calling back here.
                    // ST_3_MOVE then leads into a missile volley.
                    m_currentBehaviourState = LenadorBehaviourState.ST_3_MOVE;
                    m_loopStateCount = 1;
                    StartCoroutine(CinematicState());
                }
                break;

                case LenadorBehaviourState.ST_3_GRUNT:
                m_currentBehaviourState = LenadorBehaviourState.ST_3_SHOOT;
                SetState(LenadorState.START_SHOOTING_MISSILES);
                break;
                
                case LenadorBehaviourState.ST_3_SHOOT:
                if(percentageActualLife >= m_minimaVidaLanzarCohetesSuelo)
                {
                    // Random.Range(2,4) returns 2 or 3 and is redrawn on every check. Starting
                    // from count 1: it walks (count becomes 2); after the next volley, a draw of 2
                    // roars and a draw of 3 walks once more.
                    if(m_loopStateCount < Random.Range(2,4))
                    {
                        m_loopStateCount++;
                        m_currentBehaviourState = LenadorBehaviourState.ST_3_MOVE;
                        SetState(LenadorState.WALKING_TO_ANOTHER_POINT);
                    }
                    else
                    {
                        m_loopStateCount = 1;
                        m_currentBehaviourState = LenadorBehaviourState.ST_3_GRUNT;
                        StartGrunt();
                    }
                }
                else
                {
                    m_loopStateCount = 1;
                    // Below the ground-missile threshold, phase 4 starts with a take-off.
                    m_currentBehaviourState = LenadorBehaviourState.ST_4_TAKE_OFF;
                    SetState(LenadorState.TAKING_OFF);
                }
                break;

                case LenadorBehaviourState.ST_3_MOVE:
                m_currentBehaviourState = LenadorBehaviourState.ST_3_SHOOT;
                SetState(LenadorState.START_SHOOTING_MISSILES);
                break;

                // Reached when the first flight stops, because UpdateTakingOff goes straight to
                // FLYING without passing through here. The boss then fires a volley before the
                // airborne loop below.
                case LenadorBehaviourState.ST_4_TAKE_OFF:
                m_currentBehaviourState = LenadorBehaviourState.ST_4_MOVE_ON_AIR;
                SetState(LenadorState.START_SHOOTING_MISSILES);
                break;

                case LenadorBehaviourState.ST_4_SHOOT_ON_AIR:
                m_currentBehaviourState = LenadorBehaviourState.ST_4_MOVE_ON_AIR;
                SetState(LenadorState.FLYING);
                break;

                case LenadorBehaviourState.ST_4_MOVE_ON_AIR:
                // At or above this threshold it keeps alternating volleys and flights and never
                // lands. Below it, 2 or 3 volley-and-fly rounds run before landing.
                if(percentageActualLife >= m_minimaVidaLanzarCohetesVolando)
                {
                    m_currentBehaviourState = LenadorBehaviourState.ST_4_SHOOT_ON_AIR;
                    SetState(LenadorState.START_SHOOTING_MISSILES);
                }
                else
                {
                    if(m_loopStateCount < Random.Range(2,4))
                    {
                        m_loopStateCount++;
                        m_currentBehaviourState = LenadorBehaviourState.ST_4_SHOOT_ON_AIR;
                        SetState(LenadorState.START_SHOOTING_MISSILES);
                    }
                    else
                    {
                        m_currentBehaviourState = LenadorBehaviourState.ST_4_LAND;
                        m_loopStateCount = 1;
                        SetState(LenadorState.LANDING);
                    }
                }
                break;

                case LenadorBehaviourState.ST_4_LAND:
                m_currentBehaviourState = LenadorBehaviourState.ST_4_SHOOT_ON_GROUND;
                SetState(LenadorState.START_SHOOTING_MISSILES);
                break;

                case LenadorBehaviourState.ST_4_SHOOT_ON_GROUND:
                // Random.Range(1,3) returns 1 or 2. With count 1, a draw of 1 takes off at once
                // and a draw of 2 walks and shoots once more first.
                if(m_loopStateCount>= Random.Range(1,3))
                {
                    m_loopStateCount = 1;
                    m_currentBehaviourState = LenadorBehaviourState.ST_4_TAKE_OFF;
                    SetState(LenadorState.TAKING_OFF);
                }
                else
                {
                    m_loopStateCount++;
                    m_currentBehaviourState = LenadorBehaviourState.ST_4_MOVE_ON_GROUND;
                    SetState(LenadorState.WALKING_TO_ANOTHER_POINT);
                }
                break;

                case LenadorBehaviourState.ST_4_MOVE_ON_GROUND:
                m_currentBehaviourState = LenadorBehaviourState.ST_4_SHOOT_ON_GROUND;
                SetState(LenadorState.START_SHOOTING_MISSILES);
                break;
            }
        }

        #endregion

        #region CORUTINES

        /// <summary>
        /// Phase 2 to 3 transition. The boss walks to a fixed point, faces the player, fires the
        /// tree-launch level event and animation, waits, then walks to a random walking position.
        /// It is started with StartCoroutine rather than SetState, so m_currentStateLenador keeps
        /// its previous value throughout.
        /// </summary>
        private IEnumerator CinematicState()
        {
            Camera.main.transform.parent.GetComponent<CameraOrientation>().CheckEvent("CamaraNormal");

            // Raised rotation speed so the boss turns quickly toward each target.
            m_rotationSpeed = 2000;
            transform.LookAt(new Vector3(2.214f,0f,25f));
            m_mirarAlJugador = false;
            m_mirarEnDireccion = true;
            m_animator.SetBool("IsParado", false);
            m_animator.SetBool("IsAndando", true);

            yield return GoToPosition(new Vector3(2.214f,0f,25f));

            m_animator.SetBool("IsAndando", false);
            m_rotationSpeed = 4000;
            m_mirarAlJugador = true;
            m_mirarEnDireccion = false;
            transform.LookAt(m_mainPlayerTransform.position);

            yield return null;
            EventManager.Instance.SearchForEvent("LenadorTerminarLanzarArboles");
            m_animator.SetTrigger("EventoArboles");

            // Snaps to the exact point because GoToPosition stops within 0.1 units of it.
            transform.position = new Vector3(2.214f,0f,25f);
            yield return WaitForSecondsWithPause(2.8f);

            m_mirarAlJugador = false;
            m_mirarEnDireccion = true;
            m_animator.SetBool("IsAndando", true);

            // Random.Range with int bounds excludes the length, so any result is a valid index;
            // the array must not be empty.
            Vector3 newpos = m_posicionesCaminando[Random.Range(0, m_posicionesCaminando.Length)];
            transform.LookAt(newpos);
            yield return GoToPosition(newpos);

            transform.LookAt(m_mainPlayerTransform.position);
            // Behaviour is ST_3_MOVE here, so this starts the first phase 3 volley.
            SelectNewAvailableState();
        }

        /// <summary>
        /// Waits out the intro before showing the energy panel and starting the first roar. The
        /// wait respects pause.
        /// </summary>
        private IEnumerator Intro()
        {
            yield return WaitForSecondsWithPause(7.033f);
            m_animator.SetTrigger("EndIntro");
            UIBossesEnergyController.Instance.ShowScreen("LenadorEnergyPanel", null);
            StartGrunt();
        }

        /// <summary>
        /// Goes straight to idle.
        /// </summary>
        private IEnumerator UpdateEndShootingMissiles()
        {
            SetState(LenadorState.IDLE);
            yield return null;
        }

        /// <summary>
        /// For each missile: wait 0.15 s, show the hand missile for 0.18 s, hide it, then clone it
        /// and launch the clone at the player. That is 0.33 s per missile, so a volley of 4 takes
        /// about 1.32 s on the ground and 2.12 s in the air.
        /// </summary>
        private IEnumerator UpdateShootingMissiles()
        {
            m_animator.SetBool("IsParado", false);
            m_animator.SetTrigger("Disparar");

            if(!m_isOnGround)
            {
                yield return WaitForSecondsWithPause(0.8f);
            }

            for(int i = 0; i < m_remainingMissilesToShot; i++)
            {
                yield return WaitForSecondsWithPause(0.15f);
                m_misiles.SetActive(true);

                yield return WaitForSecondsWithPause(0.18f);
                m_misiles.SetActive(false);

                // The clone is made while the template is inactive, so it must be activated
                // explicitly.
                GameObject misil = Instantiate(m_misiles, m_misiles.transform.position, m_misiles.transform.rotation);
                misil.SetActive(true);
                misil.GetComponent<EnemyProyectile>().StartParabolicLaunch(45, 1.8f, GetTargetPlayerPosition(), 0, "x",true,m_projectilesManager);
            }

            m_animator.SetBool("IsParado", true);
            SelectNewAvailableState();
        }

        private IEnumerator UpdateStartShootingMissiles()
        {   
            m_mirarEnDireccion = false;
            m_mirarAlJugador = true;

            m_animator.SetBool("IsAndando", false);

            // The float bounds are truncated to int and the upper bound is exclusive.
            m_remainingMissilesToShot = Random.Range((int)m_rangoCantidadDeMisiles.x,(int)m_rangoCantidadDeMisiles.y);

            // One frame passes with the new facing before the volley starts.
            yield return null;
            SetState(LenadorState.SHOOTING_MISSILES);
        }

        /// <summary>
        /// Plays touchdown effects and a 1 s camera shake. After 0.833 s it marks the boss as
        /// grounded and advances behaviour from ST_4_LAND to shooting on the ground.
        /// </summary>
        private IEnumerator UpdateLanded()
        {
            m_mirarEnDireccion = false;
            m_mirarAlJugador = true;
            m_animator.SetTrigger("Aterrizar");
            Instantiate(m_particulasAlAterrizar, transform.position, Quaternion.identity);

            AudioManager.Instance.Play(this, m_sonidoAterrizado, false);
            Camera.main.transform.parent.GetComponent<CameraShake>().Shake(1f, 0.3f);
            yield return WaitForSecondsWithPause(0.833f);

            m_isOnGround = true;
            m_animator.SetBool("IsOnGround", true);
            
            SelectNewAvailableState();
        }

        /// <summary>
        /// Descends straight down to ground height at the current x and z, immune and with jet-pack
        /// points hidden. The next SetState clears immunity.
        /// </summary>
        private IEnumerator UpdateLanding()
        {
            m_rightJetPackOrientedPoint.gameObject.SetActive(false);
            m_leftJetPackOrientedPoint.gameObject.SetActive(false);
            m_isInmune = true;
            m_currentFlyingDirection = FlyingDirection.Down;
            // 3 matches the Down mapping used in UpdateFlying.
            m_animator.SetInteger("FlyingDirection", 3);
            m_animator.SetTrigger("Volar");

            AudioManager.Instance.Stop(this, m_sonidoVolar);
            AudioManager.Instance.Play(this, m_sonidoAterrizar, false);
            
            Vector3 target = transform.position;
            yield return GoToPosition(new Vector3(target.x,0f,transform.position.z));

            m_currentVolandoPosition = -1;
            SetState(LenadorState.LANDED);
        }

        /// <summary>
        /// Gives the stop animation time to play: 0.833 s after an upward flight, 1 s otherwise.
        /// </summary>
        private IEnumerator UpdateStoppingFromFlying()
        {
            m_animator.SetTrigger("StopFlying");

            if(m_currentFlyingDirection == FlyingDirection.Up)
            {
                yield return WaitForSecondsWithPause(0.833f);
            }
            else
            {
                yield return WaitForSecondsWithPause(1f);
            }
            
            yield return null;
            SelectNewAvailableState();
        }

        /// <summary>
        /// Flies immune to a random flying position and picks the animation direction from the
        /// dominant axis of the path. For example, from the origin to (-6,8,0) the direction is
        /// (-0.6,0.8,0), so |0.8| &gt; |0.6| gives Up. To (6,2,0) it is about (0.95,0.32,0), with a
        /// horizontal dot of -0.95, giving Right. A tie or a zero-length path falls to the
        /// horizontal branch and yields Left.
        /// </summary>
        private IEnumerator UpdateFlying()
        {
            m_isOnGround = false;
            m_mirarEnDireccion = false;
            m_mirarAlJugador = true;
            m_animator.SetBool("IsOnGround", false);
            m_isInmune = true;

            m_leftJetPackOrientedPoint.gameObject.SetActive(true);
            m_rightJetPackOrientedPoint.gameObject.SetActive(true);
            m_currentVolandoPosition = Random.Range(0, m_posicionesVolando.Length);
            // Index 2, for example, sends "posicion_volando_02".
            Camera.main.transform.parent.GetComponent<CameraOrientation>().CheckEvent("posicion_volando_0"+m_currentVolandoPosition);
            Vector3 target = m_posicionesVolando[m_currentVolandoPosition];

            m_animator.SetInteger("PositionVolando", m_currentVolandoPosition);

            Vector3 direction = target - transform.position;
            direction.Normalize();

            float verticalDot = Vector3.Dot(direction,Vector3.up);
            // The dot with Vector3.left is positive when moving toward negative x, which is why
            // positive maps to Left.
            float horizontalDot = Vector3.Dot(direction, Vector3.left);
            m_currentFlyingDirection = FlyingDirection.Undefined;

            if(Mathf.Abs(verticalDot) > Mathf.Abs(horizontalDot))
            {
                if(verticalDot < 0f)
                {
                    m_currentFlyingDirection = FlyingDirection.Down;
                }
                else
                {
                    m_currentFlyingDirection = FlyingDirection.Up;
                }
            }
            else
            {
                if(horizontalDot < 0f)
                {
                    m_currentFlyingDirection = FlyingDirection.Right;
                }
                else
                {
                    m_currentFlyingDirection = FlyingDirection.Left;
                }
            }

            switch(m_currentFlyingDirection)
            {
                case FlyingDirection.Up:
                m_animator.SetInteger("FlyingDirection", 1);
                break;

                case FlyingDirection.Right:
                m_animator.SetInteger("FlyingDirection", 2);
                break;

                case FlyingDirection.Down:
                m_animator.SetInteger("FlyingDirection", 3);
                break;

                case FlyingDirection.Left:
                m_animator.SetInteger("FlyingDirection", 4);
                break;
            }
            
            m_animator.SetTrigger("Volar");

            yield return GoToPosition(target);

            SetState(LenadorState.STOPPING_FROM_FLYING);
        }

        /// <summary>
        /// Waits 0.9 s into the take-off animation, then plays the take-off sound and waits its
        /// full clip length before starting the flight loop sound. m_isOnGround stays true until
        /// UpdateFlying clears it.
        /// </summary>
        private IEnumerator UpdateTakingOff()
        {
            m_animator.SetTrigger("despegar");
            yield return WaitForSecondsWithPause(0.9f);

            AudioManager.Instance.Play(this,m_sonidoDespegar,false);
            yield return WaitForSecondsWithPause(m_sonidoDespegar.m_clip.length);

            AudioManager.Instance.Play(this,m_sonidoVolar,false);
            SetState(LenadorState.FLYING);
        }

        /// <summary>
        /// Walks to a random walking position and switches the camera to that position's event
        /// before choosing the next behaviour. IsAndando is left on and is cleared when the next
        /// volley starts.
        /// </summary>
        private IEnumerator UpdateWalkingToAnotherPoint()
        {
            m_rotationSpeed = 4000;
            m_mirarAlJugador = false;
            m_mirarEnDireccion = true;
            
            m_animator.SetBool("IsAndando", true);
            int index = Random.Range(0, m_posicionesCaminando.Length);
            Camera.main.transform.parent.GetComponent<CameraOrientation>().CheckEvent("posicion_caminando_0" + index);
            yield return GoToPosition(m_posicionesCaminando[index]);

            SelectNewAvailableState();
        }

        /// <summary>
        /// Freezes automatic turning, faces the player after 1 s, then throws a clone of the hand
        /// axe 19/60 s (about 0.317 s) into the animation. The hand axe stays hidden afterwards
        /// because m_isHachaActive is cleared. The saved facing flags are the ones SetState set for
        /// THROW_AXE, and they are restored before moving on.
        /// </summary>
        private IEnumerator UpdateThrowAxe()
        {
            bool mirabaAlJugador = m_mirarAlJugador;
            bool mirabaEnDireccion = m_mirarEnDireccion;
            
            m_mirarAlJugador = false;
            m_mirarEnDireccion = false;

            yield return WaitForSecondsWithPause(1f);
            
            transform.LookAt(GetTargetPlayerPosition());
            m_animator.SetTrigger("LanzarHacha");
            

            yield return WaitForSecondsWithPause(19f/60f);
            var hacha = Instantiate(m_hacha, m_hacha.transform.position, m_hacha.transform.rotation);
            hacha.GetComponent<LinearEnemyProjectile>().StartParabolicLaunch(0f, 30f, GetTargetPlayerPosition(), 600f, "x",
                alignDirection:false, projectilesManager: m_projectilesManager);

            Debug.Log("DESACTIVO EL HACHA");
            m_hacha.gameObject.SetActive(false);
            m_isHachaActive = false;
            yield return WaitForSecondsWithPause(1.133f);

            m_mirarAlJugador = mirabaAlJugador;
            m_mirarEnDireccion = mirabaEnDireccion;

            SelectNewAvailableState();
        }

        /// <summary>
        /// Waits out one slice's windup and cut time, then restarts the same state for the next
        /// slice until the slice count goes negative. The times are 1.7 s for slice 0, about 1.367
        /// s for slice 1, and about 1.767 s after that. A negative count at entry switches to IDLE
        /// without changing the behaviour step.
        /// </summary>
        private IEnumerator UpdateCuttingDownTree()
        {
            if(m_arbolTalable.m_currentRodajasCount < 0)
            {
                SetState(LenadorState.IDLE);
            }

            Vector2 tiempos = GetTiemposCortarRodaja(m_arbolTalable.m_currentRodajasCount);

            yield return WaitForSecondsWithPause(tiempos.x);
            yield return WaitForSecondsWithPause(tiempos.y);

            if(m_arbolTalable.m_currentRodajasCount < 0)
            {
                SelectNewAvailableState();
            }
            else
            {
                SetState(LenadorState.CUTTING_DOWN_TREE);
            }
        }

        /// <summary>
        /// Walks to the cutting spot, starts the cut animation and enters the cutting loop.
        /// </summary>
        private IEnumerator UpdateGoingForCutDownTree()
        {
            Vector3 target = m_arbolTalable.GetTargetPosisitionCutDownTree(m_distanciaCortarRodaja);
            m_animator.SetBool("IsAndando", true);
            transform.LookAt(target);

            yield return StartCoroutine(GoToPosition(target));

            m_animator.SetBool("IsAndando", false);
            m_animator.SetTrigger("Talar");
            
            SetState(LenadorState.CUTTING_DOWN_TREE);
        }

        /// <summary>
        /// Throws the held tree at a point 5 units forward of the player. The clone is briefly
        /// parented where the held tree sits so its localScale matches, then unparented, keeping
        /// that world scale. After the 1.733 s animation it picks the other tree for next time.
        /// </summary>
        private IEnumerator UpdateLaunchingTree()
        {
            yield return WaitForSecondsWithPause(0.5f);
            m_animator.SetTrigger("LanzarArbol");

            yield return WaitForSecondsWithPause(0.15f);
            GameObject tree = Instantiate(m_arbolArrancado, m_arbolArrancado.transform.position, Quaternion.identity);
            tree.transform.SetParent(m_arbolArrancado.transform.parent);
            tree.transform.localScale = m_arbolArrancado.transform.localScale;
            tree.transform.SetParent(null);
            tree.SetActive(true);
            m_arbolArrancado.SetActive(false);
            ArbolRodandoProjectile m_arbolRodando = tree.GetComponent<ArbolRodandoProjectile>();
            // The projectile copies the current pause flag when it is created.
            m_arbolRodando.m_gameIsPaused = m_isPause.Variable;

            m_arbolRodando.StartParabolicLaunch(35, 1.7f, GetTargetPlayerPosition()+ Vector3.forward*5f, 60, "-x",alignDirection:false,projectilesManager:m_projectilesManager);

            //WAIT ANIMATION TIME
            yield return WaitForSecondsWithPause(1.733f);
            SetNewCurrentPullOutTree(m_currentPullOutTree);
            SelectNewAvailableState();
        }

        /// <summary>
        /// Walks to the chosen standing tree, faces it and pulls it out. About 0.333 s into the
        /// animation it hides the standing tree, starts its 3 s restore timer and shows the held
        /// tree. It then waits about 1.167 s before throwing.
        /// </summary>
        private IEnumerator UpdateGoingForPullOutTree()
        {
            Vector3 target = GetTargetPositionToTakeTree();
            m_animator.SetBool("IsAndando", true);
            transform.LookAt(target);

            yield return StartCoroutine(GoToPosition(target));

            if(m_currentPullOutTree == 0)
            {
                transform.LookAt(m_arbolArrancable1.transform);
            }
            else
            {
                transform.LookAt(m_arbolArrancable2.transform);
            }

            m_animator.SetTrigger("arrancar");
            m_animator.SetBool("IsAndando", false);

            yield return WaitForSecondsWithPause(10f/30f);

            if(m_currentPullOutTree == 0)
            {
                m_arbolArrancable1.SetActive(false);
            }
            else
            {
                m_arbolArrancable2.SetActive(false);
            }

            // SetState only lets this run with index 0 or 1, so the index is always in range here.
            m_pullOutTreeRestoreTimers[m_currentPullOutTree] = 3f;

            m_arbolArrancado.SetActive(true);
            Instantiate(m_particulasArrancarArbol, m_arbolArrancado.transform.position, m_arbolArrancado.transform.rotation);
            yield return WaitForSecondsWithPause(35f/30f);

            SetState(LenadorState.LAUNCHING_TREE);
        }

        /// <summary>
        /// Idles 1.5 s, roars facing the player with the sound delayed by m_timeToDoGruntSound,
        /// then holds 4 s: about 5.75 s in total before choosing the next behaviour.
        /// </summary>
        private IEnumerator UpdateIdle()
        {
            m_animator.SetBool("IsParado", true);
            //Idle Animation
            
            yield return WaitForSecondsWithPause(1.5f);

            m_isDoingGrunt = true;
            m_animator.SetTrigger("Rugir");
            transform.LookAt(GetTargetPlayerPosition());
            yield return WaitForSecondsWithPause(m_timeToDoGruntSound); 
            AudioManager.Instance.Play(this, m_sonidoRugir, false);
            yield return WaitForSecondsWithPause(4f);
            
            m_isDoingGrunt = false;
            m_animator.SetBool("IsParado", false);
            SelectNewAvailableState();
        }

        /// <summary>
        /// Moves in a straight line at 9 units per second and stalls while paused. It finishes once
        /// within 0.1 units, which MoveTowards always reaches because it never overshoots. For
        /// example, 18 units take about 2 s of unpaused time.
        /// </summary>
        IEnumerator GoToPosition(Vector3 target)
        {
            bool isOnPosition = false;

            while (!isOnPosition)
            {
                while(m_isPause.Value)
                {
                    yield return null;
                }
                transform.position = Vector3.MoveTowards(this.transform.position, target, 9f*Time.deltaTime);
                if (Vector3.Distance(m_transform.position, target) < 0.1)
                {
                    isOnPosition = true;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Returns windup and cut durations in seconds for the given slice index. Indices other
        /// than 0 and 1, negative ones included, use the default pair.
        /// </summary>
        private Vector2 GetTiemposCortarRodaja(int rodaja)
        {
            switch(rodaja)
            {
                case 0:
                return new Vector2(0.667f, 1.033f);

                case 1:
                return new Vector2(0.367f, 30f/30f);

                default:
                return new Vector2(0.367f, 42f/30f);
            }
        }

        #endregion

        #region  SPAWN_OBJECTS

        /// <summary>
        /// Roaring is the IDLE state; callers set the behaviour step first.
        /// </summary>
        void StartGrunt()
        {
            SetState(LenadorState.IDLE);
        }

        /// <summary>
        /// Immunity stops further RestEnergy calls from counting, and UNDEFINED stops any
        /// hit-reaction or interrupt check from matching. Stopping all coroutines ends the current
        /// action before the death sequence starts.
        /// </summary>
        void Die()
        {
            m_isInmune = true;

            if(m_isOnGround)
            {
                m_currentVolandoPosition = -1;
            }

            AudioManager.Instance.Play(this,m_sonidoMorir);
            m_animator.SetTrigger("Die");
            m_currentStateLenador = LenadorState.UNDEFINED;
            StopAllCoroutines();
            StartCoroutine(DieSTate());
        }

        /// <summary>
        /// Stops the flight sound in case the boss died airborne, awards 15000 unmultiplied points
        /// for each of indices 0 and 1, and ends the level 1.5 s later.
        /// </summary>
        private IEnumerator DieSTate()
        {
            AudioManager.Instance.Stop(this, m_sonidoVolar);
            ScoreManager.Instance.AddScoreWithoutMultiplier(15000, 0);
            ScoreManager.Instance.AddScoreWithoutMultiplier(15000, 1);
            yield return WaitForSecondsWithPause(1.5f);
            EventManager.Instance.EndLevel();
        }
        #endregion

        #region HIT_METHODS

        /// <summary>
        /// Returns true only for the hit that brings energy to zero or below. Immune hits return
        /// false and change nothing. Energy can go negative, for example 20 left minus 50 gives
        /// -30, and the panel receives that value.
        /// </summary>
        public bool RestEnergy(int amount)
        {
            if(m_isInmune)
            {
                return false;
            }

            m_currentEnergy -= amount;
            m_lenadorEnergyPanel.OnDamageReceived("lenador", m_currentEnergy,amount, true);
            OnShotReceived();

            if(m_currentEnergy <= 0)
            {
                Die();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Plays the hit reaction only in the listed calm states and only after 2 s of sustained
        /// hits. It then resets the counter, so a steady stream of hits reacts about once every 2
        /// s.
        /// </summary>
        public void OnShotReceived()
        {
            m_timeSinceLastReceiveShoot = 0f;
            bool isInNormalState = (m_currentStateLenador == LenadorState.IDLE && !m_isDoingGrunt) || m_currentStateLenador == LenadorState.GOING_FOR_PULL_OUT_TREE
            || m_currentStateLenador == LenadorState.FLYING_IDLE;
            bool activeReceiveDamage = isInNormalState && m_timeReceivingDamage >= 2f;

            if(activeReceiveDamage)
            {
                m_timeReceivingDamage = 0;
                m_animator.SetTrigger("DamageReceived");
            }
        }
        
        #endregion

        #region  PULL_OUT_TREES_UPDATE
        /// <summary>
        /// Returns a ground-level point 3.65 units from the chosen tree, on the side the boss is
        /// coming from. For example, a tree at (10,2,0) with the boss at the origin gives
        /// (6.35,0,0). It returns zero when no tree is available, and the tree base itself when the
        /// boss already stands at it.
        /// </summary>
        public Vector3 GetTargetPositionToTakeTree()
        {
            if(m_currentPullOutTree < 0)
            {
                return Vector3.zero;
            }

            GameObject currentAvailableTree ;
            if(m_currentPullOutTree == 0)
            {
                currentAvailableTree = m_arbolArrancable1;
            }
            else
            {
                currentAvailableTree = m_arbolArrancable2;
            }

            Vector3 targetPos = currentAvailableTree.transform.position;
            targetPos.y = 0;
            Vector3 direction = transform.position - targetPos;
            direction.y = 0;
            direction.Normalize();
            return targetPos + direction*3.65f; 
        }

        /// <summary>
        /// Counts down each tree's restore timer during phases 1 and 2 only; in later phases the
        /// timers freeze. When a timer crosses zero, the tree reappears with particles.
        /// </summary>
        public void UpdatePullOutTrees()
        {
            if(m_currentBehaviourState != LenadorBehaviourState.ST_1_GRUNT && m_currentBehaviourState != LenadorBehaviourState.ST_1_CUT_DOWN_TREE &&
            m_currentBehaviourState != LenadorBehaviourState.ST_2_GRUNT && m_currentBehaviourState != LenadorBehaviourState.ST_2_LAUNCH_TREE)
            {
                return;
            }

            for(int i = 0; i < m_pullOutTreeRestoreTimers.Length; i++)
            {
                if(m_pullOutTreeRestoreTimers[i] > 0)
                {
                    m_pullOutTreeRestoreTimers[i] -= Time.deltaTime;
                    if(m_pullOutTreeRestoreTimers[i] <= 0)
                    {
                        GameObject go;

                        if(i == 0)
                        {
                            go = m_arbolArrancable1;
                        }
                        else
                        {
                            go = m_arbolArrancable2;
                        }

                        if(m_currentPullOutTree < 0)
                        {
                            SetNewCurrentPullOutTree(-1);
                        }

                        go.SetActive(true);
                        Instantiate(m_particulasAlAparecerArbol, go.transform.position, Quaternion.identity);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the next tree so the same one is never pulled twice in a row. After tree 0 only
        /// tree 1 qualifies, and after tree 1 only tree 0; -1 prefers tree 1, then tree 0. The
        /// result is -1 when no allowed tree is active.
        /// </summary>
        private void SetNewCurrentPullOutTree(int lastTree)
        {
            if(lastTree < 0)
            {
                if(m_arbolArrancable2.activeInHierarchy)
                {
                    m_currentPullOutTree = 1;
                }
                else if(m_arbolArrancable1.activeInHierarchy)
                {
                    m_currentPullOutTree = 0;
                }
                else
                {
                    m_currentPullOutTree = -1;
                }
            }
            else if(lastTree == 0)
            {
                if(m_arbolArrancable2.activeInHierarchy)
                {
                    m_currentPullOutTree = 1;
                }
                else
                {
                    m_currentPullOutTree = -1;
                }
            }
            else
            {
                if(m_arbolArrancable1.activeInHierarchy)
                {
                    m_currentPullOutTree = 0;
                }
                else
                {
                    m_currentPullOutTree = -1;
                }
            }
        }

        /// <summary>
        /// Called when the player destroys a standing tree: it hides the tree, starts its 3 s
        /// restore timer and aborts the walk if that tree was the target. It then reselects
        /// excluding the destroyed tree. Any id other than 0 or 1 skips both branches and is
        /// handled like 1 when reselecting.
        /// </summary>
        public void OnDestroyPullTreeByPlayer(int id)
        {
            if(id == 0)
            {
                m_arbolArrancable1.SetActive(false);
                m_pullOutTreeRestoreTimers[0] = 3f;
                Instantiate(m_particulasArrancarArbol, m_arbolArrancable1.transform.position, Quaternion.identity);

                if(m_currentStateLenador == LenadorState.GOING_FOR_PULL_OUT_TREE && m_currentPullOutTree == 0)
                {
                    SetState(LenadorState.IDLE);
                }
            }
            else if(id == 1)
            {
                m_arbolArrancable2.SetActive(false);
                m_pullOutTreeRestoreTimers[1] = 3f;
                Instantiate(m_particulasArrancarArbol, m_arbolArrancable2.transform.position, Quaternion.identity);

                if(m_currentStateLenador == LenadorState.GOING_FOR_PULL_OUT_TREE && m_currentPullOutTree == 1)
                {
                    SetState(LenadorState.IDLE);
                }
            }

            SetNewCurrentPullOutTree(id);
        }

        #endregion

        #region CUT_DOWN_TREES

        /// <summary>
        /// Counts down the cut tree's reappear timer during phase 1 only. At zero it restores the
        /// tree and spawns particles.
        /// </summary>
        private void UpdateCutDownTree()
        {
            if(m_currentBehaviourState != LenadorBehaviourState.ST_1_GRUNT && m_currentBehaviourState != LenadorBehaviourState.ST_1_CUT_DOWN_TREE)
            {
                return;
            }

            if(m_remainingTimeToAppearsCutTree > 0)
            {
                m_remainingTimeToAppearsCutTree -= Time.deltaTime;
                if(m_remainingTimeToAppearsCutTree <= 0)
                {
                    m_arbolTalable.ReappearsTree();
                    Instantiate(m_particulasAlAparecerArbol, m_arbolTalable.transform.position, Quaternion.identity);
                }
            }
        }
        /// <summary>
        /// Runs every frame so the hand axe stays visible until the throw.
        /// </summary>
        private void ActiveHacha()
        {
            if(m_isHachaActive)
            {
                m_hacha.SetActive(true) ;
            }
        }

        /// <summary>
        /// Starts the 3 s reappear countdown and aborts a walk already heading to the tree.
        /// </summary>
        public void OnDestroyCutTreeByPlayer()
        {
            m_remainingTimeToAppearsCutTree = 3f;

            if(m_currentStateLenador == LenadorState.GOING_FOR_CUT_DOWN_TREE)
            {
                SetState(LenadorState.IDLE);
            }
        }

        #endregion
    }
}
