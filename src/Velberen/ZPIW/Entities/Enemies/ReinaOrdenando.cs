/*
 * Runs a boss enemy as a coroutine state machine. SetState stops every coroutine on the object and
 * starts the single coroutine for the new QueenCommandState, and each state coroutine ends by
 * calling SetState for the next one. From the idle state the boss polls countdowns and its soldier
 * lists to pick one action: commanding grab soldiers into position, sending them to grab,
 * releasing charge soldiers, summoning a new row, or charging the player herself. Summoned
 * soldiers move between m_grabActors, m_chargeActors, m_waitingGrabbers and
 * m_pendingToChargeActors as commands swap their EnemyState. On death the boss kills its remaining
 * soldiers, walks to m_endingPosition, spawns m_nextEnemy in its place and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.Managers;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities.Enemies
{
    /// <summary>
    /// Boss behaviour built on Enemy. Inherited per-frame, rotation, pause and burning members are
    /// used alongside the QueenCommandState coroutines declared here.
    /// </summary>
    public class ReinaOrdenando : Enemy
    {
        /// <summary>
        /// SetState maps each value to exactly one coroutine. ST_GOING_TO_INITIAL_POSITION is the
        /// value set on enable.
        /// </summary>
        public enum QueenCommandState
        {
            ST_GOING_TO_INITIAL_POSITION,
            ST_IDLE,
            ST_INVOKING,
            ST_COMMANDING,
            ST_RUNNING_FOR_CHARGE,
            ST_CHARGING,
            ST_RETURN_TO_COMMAND_POSITION,
            ST_RETURNING_TO_COMMAND_POSITION,
            ST_GOING_TO_CHANGE_TO_NEXT_STATE,
            ST_CHANGING_TO_NEXT_STATE,
            ST_DIE
        }

        /// <summary>
        /// Chosen by UUpdateIdle through StartDoCommand and read back by DoCommand to decide which
        /// soldier group the command acts on.
        /// </summary>
        public enum CommandType
        {
            CT_CHASERS,
            CT_CHARGERS,
            CT_UNDEFINED
        }

        public LayerMask            m_explosionLayermask;

        /// <summary>
        /// Point the boss walks to at start and after every charge. Its x is the centre of each
        /// summoned soldier row, and its z is the base depth of that row.
        /// </summary>
        public Vector3              m_commandingPosition;

        /// <summary>
        /// Subtracted from m_commandingPosition.z to give the z of summoned soldiers.
        /// m_separationBetweenSoldiers is the x spacing between neighbours in that row.
        /// </summary>
        public float                m_soldiersRowDepthDisplacement       = 0.0f;
        /// <summary>
        /// Target soldier counts for a summon. CreateSoldiers subtracts the soldiers still tracked
        /// from these before placing new ones.
        /// </summary>
        public int                  m_chargeSoldiersCount                = 0;
        public int                  m_grabSoldiersCount                  = 0;
        public float                m_separationBetweenSoldiers          = 0.0f;

        /// <summary>
        /// Event name passed to EventManager.SearchForEvent when the boss starts its transition to
        /// m_nextEnemy.
        /// </summary>
        public string               m_changeStateEvent;

        public float                m_invocationTime                     = 0.5f;
        /// <summary>
        /// Copied into m_grabberPositions on enable. DoCommand sends each commanded grab soldier to
        /// the nearest of these that is still free.
        /// </summary>
        public Vector3[]            m_grabberRawPositions;
        /// <summary>
        /// Compared directly with Vector3.Distance to the player. The run in UpdateRunningForCharge
        /// stops once the distance is at or below this value. m_squareDistanceToDoChargeDamage is
        /// used the same way for the charge hit.
        /// </summary>
        public float                m_squareDistanceToDoChargeAnimation;
        public float                m_squareDistanceToDoChargeDamage;
        public float                m_doCommandFrame                     = 0.5f;
        /// <summary>
        /// Point the boss is teleported to after a charge, before it walks back to
        /// m_commandingPosition.
        /// </summary>
        public Vector3              m_returnToCommandApparitionPosition;
        public Vector3              m_endingPosition;

        public float                m_minLevelDestruction                = 0.5f;
        public float                m_maxLevelDestruction                = 1.0f;

        /// <summary>
        /// Each Vector2 is a min/max pair passed as x and y to Random.Range to re-roll the matching
        /// countdown.
        /// </summary>
        public Vector2              m_rangeTimeToInvokeSoldiers;
        public Vector2              m_rangeTimeCommandChargers;
        public Vector2              m_rangeTimeCommandChasers;

        public GameObject           m_walkingParticleSystem              = null;
		
        public GameObject           m_startChargeParticleSystem          = null;
        
        public GameObject           m_startStateChangeParticleSystem     = null;
        public GameObject           m_impactWithGroundParticleSystem     = null;
        
        public GameObject           m_enemigoCarga;
        public GameObject           m_enemigoAgarra;
        public AudioData            m_music;
        public AudioData            m_startChargeSound;
        public AudioData            m_fallInChargeSound;
        public AudioData            m_targetChargeSound;
        public AudioData            m_changeStateSound;

        /// <summary>
        /// EnemyState assets assigned to soldiers by this boss: grabbing, charging, and moving to a
        /// grabber position.
        /// </summary>
        public EnemyState           m_agarrarEnemyState;
        public EnemyState           m_arremeterEnemyState;
        public EnemyState           m_moverAUnPuntoEnemyState;

        public GameObject           m_grabSoldier;
        public GameObject           m_nextEnemy;
        public GameObject           m_chargeSoldiers;
        public GlobalGameStats      m_gamestats;

        private List<QueenActor>    m_actors;
        /// <summary>
        /// Grabber slots built from m_grabberRawPositions. An entry counts as free while its
        /// m_occupier is null.
        /// </summary>
        private List<GrabberPosition>m_grabberPositions;
        /// <summary>
        /// Side flags reset to true by each chargers command. UpdatePendingToChargeActors clears
        /// one per released charger.
        /// </summary>
        private bool                m_chargersLeftDisplacementFree;
        private bool                m_chargersRightDisplacementFree;
        /// <summary>
        /// Countdown before the boss runs to charge. UpdateIdle only decrements it while it is
        /// above zero, and only UpdateReturningToCommandPosition sets it back to 0.5, so the boss
        /// charges at most once per return to the command position.
        /// </summary>
        private float               m_remainingTimeToCharge;
        private float               m_remainingTimeToCreateSoldiers       = 0.0f;
        private float               m_remainingTimeToInvokeSoldiers       = 0.0f;
        private float               m_remainingTimeToCommandChargers      = 0.0f;
        private float               m_remainingTimeToCommandChasers       = 0.0f;
        private float               m_remainingTimeToCommand              = 0.0f;
        /// <summary>
        /// Interval timer between releases of queued chargers. It is set to 0.5 seconds by
        /// DoCommand and after each release.
        /// </summary>
        private float               m_remainingTimeToAllowPendingToChargeActors = 0.0f;
        private bool                m_enabledCameraQuake                  = false;
        private bool                m_isMovingToPosition                  = false;
        private CommandType         m_currentCommandType;
        /// <summary>
        /// Mirrors the state last passed to SetState. AsoldierJustDiedByPlayer reads it to react
        /// only while idle.
        /// </summary>
        private QueenCommandState   m_currentReinaQueenCommandState       = QueenCommandState.ST_GOING_TO_INITIAL_POSITION;
        private List<GameObject>    m_chargeActors;
        private List<GameObject>    m_grabActors;
        /// <summary>
        /// Grab soldiers that were sent to a grabber position and are waiting for a chasers command
        /// to start grabbing.
        /// </summary>
        private List<GameObject>    m_waitingGrabbers;
        /// <summary>
        /// Chargers queued by a chargers command. Updating releases them one at a time into the
        /// charge state.
        /// </summary>
        private List<GameObject>    m_pendingToChargeActors;
        private List<GameObject>    m_actorsToKill; 
        /// <summary>
        /// Unit vector from boss to player. It is refreshed every frame while running and stays
        /// fixed for the whole charge.
        /// </summary>
        private Vector3             m_chargingDirection;
        private GameObject          m_currentWalkingParticles             = null;
        /// <summary>
        /// Soldier the boss last walked behind. If it dies while the boss is idle, the boss looks
        /// for a new one.
        /// </summary>
        private GameObject          m_currentEnemyUsedByShield            = null;
        private float               m_timeToAgarrar;
        /// <summary>
        /// Handle to the running GoToPosition coroutine, so CheckIfIsInMovement can stop that
        /// movement alone.
        /// </summary>
        private Coroutine           m_currentMovementCoroutine            = null;

        /// <summary>
        /// Rebuilds every soldier list so a re-enabled boss tracks none of the old soldiers. It
        /// then sets the first countdowns and starts the entry coroutine directly rather than
        /// through SetState. GameObject.Find must locate the scene object by that name, or the
        /// GetComponent call fails. The EnemySpawner found there is disabled for as long as this
        /// boss runs.
        /// </summary>
        private void OnEnable()
        {
            base.OnEnable();
            SetPlayerTransform();
            m_rotationSpeed = 4000f;
            m_pendingToChargeActors = new List<GameObject>();
	        m_grabActors                = new List<GameObject>();
	        m_actorsToKill              = new List<GameObject>();
	        m_waitingGrabbers           = new List<GameObject>();
            m_timeToAgarrar = -1;
            m_chargeActors              = new List<GameObject>();
	        // The animator is told whether the current game mode is anything other than Historia.
	        m_animator.SetBool("IsOnArcade", m_gamestats.m_currentGameMode != GlobalGameStats.GameMode.Historia);
            m_currentReinaQueenCommandState = QueenCommandState.ST_GOING_TO_INITIAL_POSITION;
            m_grabberPositions              = new List<GrabberPosition>();
            // Overwritten with 0 by UpdateGoingToInitialPosition, so this first roll does not
            // decide when the first summon happens.
            m_remainingTimeToCreateSoldiers = Random.Range(m_rangeTimeToInvokeSoldiers.x, m_rangeTimeToInvokeSoldiers.y);
            m_remainingTimeToCommand        = 0.5f;
            m_remainingTimeToCharge         = 0.5f;
	        GameObject gamStatsObj          = GameObject.Find("Alicia3_Managers");
	        EnemySpawner spawner            = gamStatsObj.GetComponent<EnemySpawner>();
	        spawner.enabled                 = false;
            // One slot per raw position, all starting free with a null occupier.
            for (int i = 0; i < m_grabberRawPositions.Length; i++)
            {
                m_grabberPositions.Add(new GrabberPosition(m_grabberRawPositions[i], null));
            }
            StartCoroutine(UpdateGoingToInitialPosition());
        }

        /// <summary>
        /// Handles queued chargers on every call. The boss rotates only outside the two states
        /// where it is walking on a scripted path. m_lastPosition is recorded after rotating, and
        /// only in those states.
        /// </summary>
        public override void Updating()
        {
            UpdatePendingToChargeActors();
            bool doEnenyRotation = m_currentReinaQueenCommandState != QueenCommandState.ST_GOING_TO_INITIAL_POSITION &&
                m_currentReinaQueenCommandState != QueenCommandState.ST_GOING_TO_CHANGE_TO_NEXT_STATE;
            if (doEnenyRotation)
            {
                DoRotation();
                m_lastPosition = transform.position;
            }
        }

        /// <summary>
        /// Releases one randomly chosen queued charger every 0.5 seconds by putting it into the
        /// charge state and taking away its shield role. Example: DoCommand queues three chargers
        /// and sets the timer to 0.5, so they are released about 0.5, 1.0 and 1.5 seconds later and
        /// the queue is then empty.
        /// </summary>
        private void UpdatePendingToChargeActors()
        {
            // An empty queue leaves the timer untouched, so it stays at whatever it last had.
            if(!m_pendingToChargeActors.Any())
            {
                return;
            }
            m_remainingTimeToAllowPendingToChargeActors -= Time.deltaTime;
            if (m_remainingTimeToAllowPendingToChargeActors <= 0.0f)
            {
                m_remainingTimeToAllowPendingToChargeActors = 0.5f;
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Count-1 can be picked.
                int actorIndex = Random.Range(0, m_pendingToChargeActors.Count);
                Enemy enemyScript                      = m_pendingToChargeActors[actorIndex].GetComponent<Enemy>();
                enemyScript.m_lastState                = enemyScript.m_currentState;
                enemyScript.m_currentState             = m_arremeterEnemyState;
                enemyScript.m_canBeUsedAsShield        = false;
                enemyScript.m_currentState.InitializeState(enemyScript);
                m_pendingToChargeActors.RemoveAt(actorIndex);

                // When both sides are free, a coin flip picks which one this release uses up.
                // Example: both true and rand is 0.3, so the local left copy is set false and the
                // right member flag is cleared. The next release sees only left free and clears
                // left. After that, further releases clear left again, which changes nothing.
                bool chargersRightDisplacementFree = m_chargersRightDisplacementFree;
                bool chargersLeftDisplacementFree  = m_chargersLeftDisplacementFree;
                if (m_chargersLeftDisplacementFree == true && m_chargersRightDisplacementFree == true)
                {
                    float rand = Random.value;
                    if (rand < 0.5f)
                    {
                        chargersLeftDisplacementFree = false;
                    }
                    else
                    {
                        chargersRightDisplacementFree = false;
                    }
                }

                if (chargersRightDisplacementFree == true)
                {
                    m_chargersRightDisplacementFree = false;
                }
                else
                {
                    m_chargersLeftDisplacementFree = false;
                }
            }
        }

        /// <summary>
        /// Each state coroutine calls this as its last step. StopAllCoroutines also ends any
        /// GoToPosition or GoToNearestShield still running, so only the new state's coroutine
        /// continues.
        /// </summary>
        public void SetState(QueenCommandState newQueenCommandState)
        {
            StopAllCoroutines();
	        // The stopped movement coroutine never reaches its own cleanup, so the walking
	        // animation flag and the attached particles are cleared here instead.
	        CheckIfIsInMovement();
            ForceStopBurning();
            m_currentReinaQueenCommandState = newQueenCommandState;
	        Debug.Log("<color=#C8C8FF>La reina ordenando para al estado: </color>" + m_currentReinaQueenCommandState);
            switch (m_currentReinaQueenCommandState)
            {
                case QueenCommandState.ST_GOING_TO_INITIAL_POSITION:
                    StartCoroutine(UpdateGoingToInitialPosition());
                    break;
                case QueenCommandState.ST_IDLE:
                    StartCoroutine(UpdateIdle());
                    break;
                case QueenCommandState.ST_INVOKING:
                    StartCoroutine(UpdateInvoking());
                    break;
                case QueenCommandState.ST_COMMANDING:
                    StartCoroutine(UpdateCommanding());
                    break;
                case QueenCommandState.ST_RUNNING_FOR_CHARGE:
                    StartCoroutine(UpdateRunningForCharge());
                    break;
                case QueenCommandState.ST_CHARGING:
                    StartCoroutine(UpdateCharging());
                    break;
                case QueenCommandState.ST_RETURN_TO_COMMAND_POSITION:
                    StartCoroutine(UpdateReturnToCommandPosition());
                    break;
                case QueenCommandState.ST_RETURNING_TO_COMMAND_POSITION:
                    StartCoroutine(UpdateReturningToCommandPosition());
                    break;
                case QueenCommandState.ST_GOING_TO_CHANGE_TO_NEXT_STATE:
                    StartCoroutine(UpdateGoingToChangeToNextState());
                    break;
                case QueenCommandState.ST_CHANGING_TO_NEXT_STATE:
                    StartCoroutine(UpdateChangingToNextState());
                    break;
                case QueenCommandState.ST_DIE:
                    StartCoroutine(DieState());
                    break;
            }
        }

        /// <summary>
        /// After a fixed wait, spawns the next enemy at this position and destroys the boss.
        /// </summary>
        private IEnumerator UpdateChangingToNextState()
        {
            yield return WaitForSecondsWithPause(3.067f);
            Instantiate(m_nextEnemy, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        /// <summary>
        /// Faces the player and starts the transition animation. One frame later it plays the sound
        /// and raises m_changeStateEvent. After one more second it places pooled transition
        /// particles, spawns m_nextEnemy at the current position and destroys this object.
        /// </summary>
        private IEnumerator UpdateGoingToChangeToNextState()
        {
            transform.LookAt(m_mainPlayerTransform);
            m_animator.SetTrigger("Transicion");
            yield return null;
            AudioManager.Instance.Play(this, m_changeStateSound);
            EventManager.Instance.SearchForEvent(m_changeStateEvent);
            yield return WaitForSecondsWithPause(1.0f);
            GameObject transitionParticles = ObjectPoolingManager.Instance.GetObject(m_startStateChangeParticleSystem, true);
            transitionParticles.transform.position = transform.position;
            Instantiate(m_nextEnemy, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs back to m_commandingPosition. It then faces the world origin, ends the charging
        /// animation, re-arms the charge countdown with 0.5, and replaces both grabber lists with
        /// empty ones, so earlier grab soldiers are no longer tracked. Finally it goes idle.
        /// </summary>
        private IEnumerator UpdateReturningToCommandPosition()
        {
            transform.LookAt(m_commandingPosition);
            m_currentMovementCoroutine = StartCoroutine(GoToPosition(m_commandingPosition, 7.0f, true));
            yield return m_currentMovementCoroutine;
            if (m_debug)
            {
                Debug.Log("La Reina ha vuelto a su posición de mando");
            }
            transform.LookAt(Vector3.zero);
            m_animator.SetBool("IsCharging", false);
            m_remainingTimeToCharge = 0.5f;
            m_waitingGrabbers       = new List<GameObject>();
            m_grabActors            = new List<GameObject>();
            SetState(QueenCommandState.ST_IDLE);
        }

        /// <summary>
        /// Ends the immunity granted in UpdateRunningForCharge. It teleports the boss to
        /// m_returnToCommandApparitionPosition and, one frame later, starts the walk back.
        /// </summary>
        private IEnumerator UpdateReturnToCommandPosition()
        {
            m_isInmune = false;
            //MOVIMIENTO
            transform.position = m_returnToCommandApparitionPosition;
            yield return null;
            SetState(QueenCommandState.ST_RETURNING_TO_COMMAND_POSITION);
        }

        /// <summary>
        /// Moves the boss at 9 units per second toward a point 50 units along the fixed charging
        /// direction. The player is hit once, either when within the damage distance or once the
        /// player is no longer ahead, meaning the dot product of the direction to the player with
        /// the charge direction is at most 0. The charge ends only when the boss's z drops below
        /// -10, whether or not a hit happened.
        /// </summary>
        private IEnumerator UpdateCharging()
        {
            bool chargeIsFinished = false;
            bool impactHasDone    = false;
            Vector3 targetPosition = transform.position + m_chargingDirection * 50.0f;
            while (!chargeIsFinished)
            {
                // While the shared pause flag is set, the coroutine waits here without moving or
                // counting time.
                while (m_isPause.Value == true)
                {
                    yield return null;
                }
                transform.position  = Vector3.MoveTowards(transform.position, targetPosition, 9.0f * Time.deltaTime);
                float dist = Vector3.Distance(transform.position, m_mainPlayerTransform.position);
                bool playerInArea = dist <= m_squareDistanceToDoChargeDamage;
                bool condition2   = Vector3.Dot((m_mainPlayerTransform.position - transform.position).normalized, m_chargingDirection) <= 0.0f;
                bool doImpact     = playerInArea || condition2;
                if (doImpact && !impactHasDone)
                {
                    impactHasDone = true;
                    // A single point of damage goes to the player. The player object must have an
                    // IDamageable component.
                    m_mainPlayerTransform.GetComponent<IDamageable>().TakeDamage(DamageType.Normal, 1, 0, 0);
                    List<GameObject> actorsToKill = new List<GameObject>();
                    // Scans every Enemy in the scene, not only this boss's lists. Each one
                    // currently grabbing is killed at the moment of impact.
                    Enemy[] enemies               = FindObjectsOfType<Enemy>();
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        if (enemies[i].GetComponent<Enemy>().m_isAgarrando == true)
                        {
                            enemies[i].GetComponent<Enemy>().BeginDie("BodyDie");
                        }
                    }
                    AudioManager.Instance.Play(this, m_targetChargeSound, true, null, transform.position);
                }
                dist = Vector3.Distance(transform.position, targetPosition);
                if (transform.position.z < -10.0f)
                {
                    chargeIsFinished = true;
                }
                yield return null;
            }
            SetState(QueenCommandState.ST_RETURN_TO_COMMAND_POSITION);
        }
        
        /// <summary>
        /// Makes the boss immune and runs it straight at the player's current position at 9 units
        /// per second, updating m_chargingDirection each frame. It stops once the distance is at or
        /// below m_squareDistanceToDoChargeAnimation. Because distance starts at 1000, at least one
        /// step is taken unless the threshold is 1000 or more.
        /// </summary>
        private IEnumerator UpdateRunningForCharge()
        {
            m_isInmune = true;
            m_animator.SetBool("Moviendose", true);
            m_animator.SetBool("Corriendo", true);
            float distance = 1000;
            m_mirarEnDireccion = true;
            while (distance > m_squareDistanceToDoChargeAnimation)
            {
                while (m_isPause.Value == true)
                {
                    yield return null;
                }
                transform.position = Vector3.MoveTowards(transform.position, m_mainPlayerTransform.position, 9.0f * Time.deltaTime);
                m_chargingDirection = (m_mainPlayerTransform.position - transform.position).normalized;
                distance = Vector3.Distance(transform.position, m_mainPlayerTransform.position);
                yield return null;
            }
            StartCharge();
        }
        
        /// <summary>
        /// Counts down m_remainingTimeToCommand and calls DoCommand once, on the frame it first
        /// drops below zero. That same frame ends the loop. Example: starting from 0.5 at 60 frames
        /// per second, DoCommand runs after about 31 frames. The timer is then re-armed to 0.5, and
        /// the boss waits two seconds before going idle.
        /// </summary>
        private IEnumerator UpdateCommanding()
        {
            while (m_remainingTimeToCommand >= 0)
            {
                m_remainingTimeToCommand -= Time.deltaTime;
                if (m_remainingTimeToCommand < 0)
                {
                    DoCommand();
                }
                yield return null;
            }
            m_remainingTimeToCommand = 0.5f;
            yield return WaitForSecondsWithPause(2.0f);
            SetState(QueenCommandState.ST_IDLE);
        }

        /// <summary>
        /// Stops any movement, faces the player and plays the summon animation. After 0.2 seconds
        /// it creates the soldier row, and 1.5 seconds later it walks behind the nearest shield
        /// soldier. That coroutine ends by setting the idle state.
        /// </summary>
        private IEnumerator UpdateInvoking()
        {
	        CheckIfIsInMovement();
            m_mirarAlJugador   = true;
            m_mirarEnDireccion = false;
            m_animator.SetTrigger("LlamarAtaque");
            yield return WaitForSecondsWithPause(0.2f);
            CreateSoldiers();
            yield return WaitForSecondsWithPause(1.5f);
            if (m_debug)
            {
                Debug.Log("La reina busca refugio tras invocar nuevos enemigos");
            }
            yield return StartCoroutine(GoToNearestShield());
        }

        /// <summary>
        /// Each frame checks four actions in order: commanding chargers, commanding chasers,
        /// summoning and charging. A countdown only runs while its condition holds. Both command
        /// countdowns are re-rolled when they fire. The summon countdown only runs while it is at
        /// least zero and is re-rolled on firing. The charge countdown is not re-armed here. While
        /// any soldier is grabbing, CanDoCharge is true and both command checks return false, so
        /// only summoning and charging can progress.
        /// </summary>
        private IEnumerator UpdateIdle()
        {
	        CheckIfIsInMovement();
            m_mirarAlJugador   = true;
            m_mirarEnDireccion = false;
            transform.LookAt(m_mainPlayerTransform.position);
            bool someOneIsReady = false;
            while (someOneIsReady == false)
            {
                if (CanDoCommandChargers() == true)
                {
                    m_remainingTimeToCommandChargers -= Time.deltaTime;
                    if (m_remainingTimeToCommandChargers <= 0.0f)
                    {
                        if (m_debug)
                        {
                            Debug.Log("Se manda a los cargueros");
                        }
                        someOneIsReady = true;
                        m_remainingTimeToCommandChargers = Random.Range(m_rangeTimeCommandChargers.x, m_rangeTimeCommandChargers.y);
                        StartDoCommand(CommandType.CT_CHARGERS);
                    }
                }

                if (CanDoCommandChasers() == true)
                {
                    m_remainingTimeToCommandChasers -= Time.deltaTime;
                    if (m_remainingTimeToCommandChasers <= 0.0f)
                    {

                        if (m_debug)
                        {
                            Debug.Log("Se manda a los agarradores");
                        }
                        someOneIsReady = true;
                        m_remainingTimeToCommandChasers = Random.Range(m_rangeTimeCommandChasers.x, m_rangeTimeCommandChasers.y);
                        StartDoCommand(CommandType.CT_CHASERS);
                    }
                }

                // Starting from 0, the first decrement takes the countdown below zero, so the
                // first summon happens on the first idle frame where CanInvokeSoldiers allows it.
                if (CanInvokeSoldiers() == true && m_remainingTimeToCreateSoldiers >= 0.0f)
                {
                    m_remainingTimeToCreateSoldiers -= Time.deltaTime;
                    if (m_remainingTimeToCreateSoldiers <= 0.0f)
                    {
                        if (m_debug)
                        {
                            Debug.Log("Invoca nuevos soldados");
                        }
                        someOneIsReady = true;
                        m_remainingTimeToCreateSoldiers = Random.Range(m_rangeTimeToInvokeSoldiers.x, m_rangeTimeToInvokeSoldiers.y);
                        InvokeSoldiers();
                    }
                }

                if (CanDoCharge() == true && m_remainingTimeToCharge > 0.0f)
                {
                    m_remainingTimeToCharge -= Time.deltaTime;
                    if (m_remainingTimeToCharge <= 0.0f)
                    {
                        someOneIsReady = true;
                        StartRunningForCharge();
                    }
                }

                yield return null;
            }
        }
	
        /// <summary>
        /// Faces the command point and zeroes the summon countdown so the first summon is immediate
        /// once idle. It re-rolls both command countdowns and starts the level music. It then waits
        /// 14 seconds in the Historia mode and 3.6 seconds otherwise. Afterwards it shows the boss
        /// energy panel with the value 1150 and runs to m_commandingPosition before going idle.
        /// </summary>
        private IEnumerator UpdateGoingToInitialPosition()
        {
            m_mirarAlJugador   = false;
            m_mirarEnDireccion = true;
            transform.LookAt(m_commandingPosition);
            m_remainingTimeToCreateSoldiers = 0.0f;
            m_remainingTimeToCommandChargers = Random.Range(m_rangeTimeCommandChargers.x, m_rangeTimeCommandChargers.y);
            m_remainingTimeToCommandChasers = Random.Range(m_rangeTimeCommandChasers.x, m_rangeTimeCommandChasers.y);
            LevelManager.Instance.PlayLevelMusic();
            if (m_gamestats.m_currentGameMode != GlobalGameStats.GameMode.Historia)
            {
            	yield return WaitForSecondsWithPause(3.6f);
            }
            else
            {
                yield return WaitForSecondsWithPause(14.0f);
            }

	        CheckIfIsInMovement();
            UIBossesEnergyController.Instance.ShowScreen("ReinaEnergyPanel", null);
            BossEnergyPanel bossEnergyPanel = UIBossesEnergyController.Instance.GetScreen("ReinaEnergyPanel") as BossEnergyPanel;
            bossEnergyPanel.SetEnergyParameters("all", 1150);

            m_currentMovementCoroutine = StartCoroutine(GoToPosition(m_commandingPosition, 7.0f, true));
            yield return m_currentMovementCoroutine;

            SetState(QueenCommandState.ST_IDLE);
        }

        /// <summary>
        /// Marks the boss immune and dead, so AsoldierJustDiedByPlayer ignores later reports. It
        /// kills every tracked charger and every grab soldier still usable as a shield, triggers an
        /// explosion at its position on m_explosionLayermask and plays the death animation. After
        /// the wait it walks to m_endingPosition and hands over to the transition state.
        /// </summary>
        private IEnumerator DieState()
        {
            if (m_debug)
            {
                Debug.Log("<color=#8AFFAA>¡La reina pasa a su estado de muerte!</color>");
            }
	        CheckIfIsInMovement();
            m_isInmune = true;
            m_isDead = true;
            m_actorsToKill = new List<GameObject>();
            for (int i = 0; i < m_chargeActors.Count; i++)
            {
                m_actorsToKill.Add(m_chargeActors[i]);
            }
            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_canBeUsedAsShield == true)
                {
                    m_actorsToKill.Add(m_grabActors[i]);
                }
            }
            for (int i = 0; i < m_actorsToKill.Count; i++)
            {
                m_actorsToKill[i].GetComponent<Enemy>().BeginDie("DieExplosionRear");   
            }
            Explosion.MakeExplosion(100.0f, transform.position, m_explosionLayermask, DamageType.BombRear, 100);
            m_animator.SetTrigger("Morir");
            yield return null;
            yield return WaitForSecondsWithPause(2.05f);
            yield return null;
            yield return StartCoroutine(GoToPosition(m_endingPosition, 7.0f, true));
            m_currentReinaQueenCommandState = QueenCommandState.ST_GOING_TO_CHANGE_TO_NEXT_STATE;
            SetState(QueenCommandState.ST_GOING_TO_CHANGE_TO_NEXT_STATE);
        }


        /// <summary>
        /// Once death has begun, disabling the boss moves it into the death state.
        /// </summary>
        private void OnDisable()
        {
            if (m_haveBeginDie == true)
            {
                SetState(QueenCommandState.ST_DIE);
            }
        }

        /// <summary>
        /// Pooled particle objects have their position, rotation and scale set explicitly, so
        /// nothing left over from a previous use carries over.
        /// </summary>
        private void StartCharge()
        {
            m_animator.SetTrigger("Arremeter");
            GameObject particles       = ObjectPoolingManager.Instance.GetObject(m_impactWithGroundParticleSystem, true);
            particles.transform.position = transform.position;
            particles.transform.rotation = Quaternion.identity;
            particles.transform.localScale = Vector3.one;
            AudioManager.Instance.Play(this, m_fallInChargeSound, true, null, transform.position);
            SetState(QueenCommandState.ST_CHARGING);
        }

        /// <summary>
        /// In the chargers case, each grab soldier that is neither grabbing nor already waiting
        /// gets the nearest free grabber position, is marked as waiting, loses its shield role and
        /// is put into the move-to-point state. Every tracked charger is then moved into the
        /// pending queue, and the release timer starts at 0.5. In any other case, including
        /// chargers that are no longer allowed when the countdown ends, each waiting grabber that
        /// is not already grabbing is switched into the grab state, and the waiting list is
        /// emptied.
        /// </summary>
        private void DoCommand()
        {
            CheckIfIsInMovement();
            if (m_currentCommandType == CommandType.CT_CHARGERS && CanDoCommandChargers() == true)
            {
                for (int i = 0; i < m_grabActors.Count; i++)
                {
                    if (m_grabActors[i].GetComponent<Enemy>().m_vaAgarrar == false && m_waitingGrabbers.Contains(m_grabActors[i]) == false)
                    {
                        // When no slot is free, the returned entry is a new one at Vector3.zero,
                        // so the soldier is sent to the world origin.
                        GrabberPosition freePosition          = FindNearestFreeGrabberPosition(m_grabActors[i].transform.position);
                        freePosition.m_occupier               = m_grabActors[i];
                        m_waitingGrabbers.Add(m_grabActors[i]);
                        Enemy enemyScript                     = m_grabActors[i].GetComponent<Enemy>();
                        enemyScript.m_canBeUsedAsShield       = false;
                        enemyScript.m_mirarEnDireccion        = true;
                        enemyScript.m_mirarAlJugador          = false;
                        enemyScript.m_lastState               = enemyScript.m_currentState;
                        enemyScript.m_currentState            = m_moverAUnPuntoEnemyState;
                        enemyScript.m_targetMovement          = freePosition.m_position;
                        enemyScript.m_currentState.InitializeState(enemyScript);
                        m_timeToAgarrar = 3.0f;
                    }
                }
                for (int i = 0; i < m_chargeActors.Count; i++)
                {
                    Enemy enemyScript                     = m_chargeActors[i].GetComponent<Enemy>();
                    enemyScript.m_canBeUsedAsShield       = false;
                    m_pendingToChargeActors.Add(m_chargeActors[i]);
                }
                m_chargersLeftDisplacementFree = true;
                m_chargersRightDisplacementFree = true;
                // The chargers leave m_chargeActors here, so CanInvokeSoldiers and
                // GoToNearestShield no longer count them.
                m_chargeActors.Clear();
                m_remainingTimeToAllowPendingToChargeActors = 0.5f;
            }
            else
            {
                for (int i = 0; i < m_waitingGrabbers.Count; i++)
                {
                    Enemy enemyScript                     = m_waitingGrabbers[i].GetComponent<Enemy>();
                    if (enemyScript.m_vaAgarrar == false)
                    {
                        enemyScript.m_mirarEnDireccion        = false;
                        enemyScript.m_lastState               = enemyScript.m_currentState;
                        enemyScript.m_canBeUsedAsShield       = false;
                        enemyScript.m_currentState            = m_agarrarEnemyState;
                        enemyScript.m_currentState.InitializeState(enemyScript);
                    }
                }
                m_waitingGrabbers.Clear();
            }
        }
        
        /// <summary>
        /// Linear scan over free slots only. The strict comparison keeps the first slot found on a
        /// tie. Slots 10000 or more units away are never picked.
        /// </summary>
        private GrabberPosition FindNearestFreeGrabberPosition(Vector3 position)
        {
            GrabberPosition ret = new GrabberPosition(Vector3.zero, null);
            float minDistance   = 10000.0f;
            for (int i = 0; i < m_grabberPositions.Count; i++)
            {
                if (m_grabberPositions[i].m_occupier == null)
                {
                    float dist = Vector3.Distance(m_grabberPositions[i].m_position, position);
                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        ret = m_grabberPositions[i];
                    }
                }
            }
            return ret;
        }

		/// <summary>
		/// Does nothing unless the animator's moving flag is set. In that case it stops the tracked
		/// movement coroutine, clears the movement and facing flags so the boss faces the player,
		/// and detaches and disables the walking particles.
		/// </summary>
		private void CheckIfIsInMovement()
        {
            if (m_animator.GetBool("Moviendose"))
            {
                if (m_debug == true)
                {
		            Debug.Log("La reina estaba moviendose > para en seco");
                }
		        if (m_currentMovementCoroutine != null)
                {
		            StopCoroutine(m_currentMovementCoroutine);
		        }
		        m_isMovingToPosition = false;
		        m_mirarEnDireccion = false;
		        m_mirarAlJugador = true;
			    m_animator.SetBool("Moviendose", false);
			    if (m_currentWalkingParticles != null)
                {
                    if (m_debug == true)
                    {
                        Debug.Log("La reina quita sus particulas al correr al parar en seco");
                    }
                    m_currentWalkingParticles.transform.SetParent(null);
		            m_currentWalkingParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
				    m_currentWalkingParticles = null;
			    }
            }
        }
        
        /// <summary>
        /// Clears the burning state and detaches its particles. Both fields are declared outside
        /// this class, so they come from Enemy.
        /// </summary>
        private void ForceStopBurning()
        {
            m_isBurning = false;
            if (m_currentBurningParticles != null)
            {
                m_currentBurningParticles.transform.SetParent(null);
                m_currentBurningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentBurningParticles = null;
            }
        }
        
	    /// <summary>
	    /// Swaps any current walking particles for a pooled instance parented at the boss's origin.
	    /// It then moves toward target at speed units per second until within 0.1 units, or until
	    /// m_isMovingToPosition is cleared from outside. Example: at speed 7 and a 0.016 second
	    /// frame, each step covers 0.112 units. The animation flag and particles are cleaned up
	    /// only if the loop ends normally.
	    /// </summary>
	    private IEnumerator GoToPosition(Vector3 target, float speed = 7.0f, bool isRunning = false)
        {
            m_isMovingToPosition = true;
            bool isOnPosition = false;
            m_animator.SetBool("Moviendose", true);
            m_animator.SetBool("Corriendo", isRunning);
            if (m_currentWalkingParticles != null)
            {
                m_currentWalkingParticles.transform.SetParent(null);
		        m_currentWalkingParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
			    m_currentWalkingParticles = null;
            }
            m_currentWalkingParticles = ObjectPoolingManager.Instance.GetObject(m_walkingParticleSystem, true);
            m_currentWalkingParticles.transform.localScale = Vector3.one;
            m_currentWalkingParticles.transform.SetParent(transform);
            m_currentWalkingParticles.transform.localPosition = Vector3.zero;
            m_currentWalkingParticles.transform.localRotation = Quaternion.identity;
            m_mirarAlJugador = false;
            m_mirarEnDireccion = true;
            while (!isOnPosition && m_isMovingToPosition == true)
            {
                while (m_isPause.Value == true)
                {
                    yield return null;
                }
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
                if (Vector3.Distance(m_transform.position, target) < 0.1)
                {
                    isOnPosition = true;
                }
                yield return null;
            }
            m_animator.SetBool("Moviendose", false);
            m_isMovingToPosition = false;
            if (m_currentWalkingParticles != null)
            {
                m_currentWalkingParticles.transform.SetParent(null);
		        m_currentWalkingParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
			    m_currentWalkingParticles = null;
            }
        }

        /// <summary>
        /// Finds the shield-capable soldier whose x is closest to the boss, checking grab soldiers
        /// before chargers. Because the comparison is strict, a tie keeps the grab soldier.
        /// Example: boss at x 0, a grabber at x -2 and a charger at x 1.5 gives the charger. The
        /// boss runs to 1.5 units past that soldier in z. If no soldier qualifies, it goes idle in
        /// place.
        /// </summary>
        private IEnumerator GoToNearestShield()
        {
            float minDistance = 10000.0f;
            Transform nearestEnemy = transform;

            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_canBeUsedAsShield)
                {
                    float diff = Mathf.Abs(m_grabActors[i].transform.position.x - transform.position.x);
                    if (diff < minDistance)
                    {
                        nearestEnemy = m_grabActors[i].transform;
                        minDistance = diff;
                    }
                }
            }

            for (int i = 0; i < m_chargeActors.Count; i++)
            {
                if (m_chargeActors[i].GetComponent<Enemy>().m_canBeUsedAsShield)
                {
                    float diff = Mathf.Abs(m_chargeActors[i].transform.position.x - transform.position.x);
                    if (diff < minDistance)
                    {
                        nearestEnemy = m_chargeActors[i].transform;
                        minDistance = diff;
                    }
                }
            }
            if (nearestEnemy != transform)
            {
                m_currentEnemyUsedByShield = nearestEnemy.gameObject;
                Vector3 travelPosition = nearestEnemy.position;
                travelPosition.z += 1.5f;
		        CheckIfIsInMovement();
                m_currentMovementCoroutine = StartCoroutine(GoToPosition(travelPosition, 7.0f, true));
                yield return m_currentMovementCoroutine;
                if (m_debug)
                {
                    Debug.Log("<color=#C8C8FF>La Reina llega al siguiente escudo; Mirando al jugador: " + m_mirarAlJugador + ", Mirando en direccion: " + m_mirarEnDireccion + ", Estado: " + m_currentReinaQueenCommandState + "</color>");
                }
            }

            SetState(QueenCommandState.ST_IDLE);
        }

        /// <summary>
        /// Ignored once the boss is dead. Otherwise it drops the soldier from the grab, charge and
        /// waiting lists, but not from the pending queue. When the shield soldier dies while the
        /// boss is idle, a new shield search starts; it ends by setting the idle state again, which
        /// restarts UpdateIdle.
        /// </summary>
        public void AsoldierJustDiedByPlayer(GameObject soldier)
        {
            if (m_isDead == false)
            {
                if (m_grabActors.Contains(soldier))
                {
                    m_grabActors.Remove(soldier);
                }
                if (m_chargeActors.Contains(soldier))
                {
                    m_chargeActors.Remove(soldier);
                }
                if (m_waitingGrabbers.Contains(soldier))
                {
                    m_waitingGrabbers.Remove(soldier);
                }
                if (soldier == m_currentEnemyUsedByShield && m_currentReinaQueenCommandState == QueenCommandState.ST_IDLE)
                {
                    StartCoroutine(GoToNearestShield());
                }
            }
        }

        /// <summary>
        /// Builds one row centred on m_commandingPosition.x: half of the grab soldiers (rounded
        /// down), then m_chargeSoldiersCount chargers, then the remaining grab soldiers. The
        /// starting x is the centre minus separation times the reduced total, halved. Example with
        /// both lists empty, 5 grabbers, 3 chargers, separation 2 and centre 0: start is -8,
        /// grabbers go at -8 and -6, chargers at -4, -2 and 0, and grabbers at 2, 4 and 6. Both
        /// lists are replaced, so any earlier soldiers stop being tracked.
        /// </summary>
        private void CreateSoldiers()
        {
            Vector3 startPosition   = m_commandingPosition;
            float separation        = m_separationBetweenSoldiers;
            int chargeSoldiersCount = m_chargeSoldiersCount - m_chargeActors.Count;
            int grabSoldiersCount   = m_grabSoldiersCount   - m_grabActors.Count;
            m_chargeActors          = new List<GameObject>();
	        m_grabActors            = new List<GameObject>();
            float positionToPlace   = startPosition.x - separation * (chargeSoldiersCount + grabSoldiersCount) * 0.5f;
            Vector3 positionToPlace2 = startPosition;
            positionToPlace2.z      -= m_soldiersRowDepthDisplacement;

            GameObject instance     = null;
            for (int i = 0; i < grabSoldiersCount / 2; i++)
            {
                positionToPlace2.x = positionToPlace;
                instance           = Instantiate(m_grabSoldier, positionToPlace2, Quaternion.Euler(0.0f, 180.0f, 0.0f));
	            // Each prefab must carry a CardSoldierListener, which is given a reference back to
	            // this boss.
	            instance.GetComponent<CardSoldierListener>().m_reina = this;
                m_grabActors.Add(instance);
                positionToPlace    += separation;
            }

            for (int i = 0; i < m_chargeSoldiersCount; i++)
            {
                positionToPlace2.x = positionToPlace;
                instance           = Instantiate(m_chargeSoldiers, positionToPlace2, Quaternion.Euler(0.0f, 180.0f, 0.0f));
	            instance.GetComponent<CardSoldierListener>().m_reina = this;
                m_chargeActors.Add(instance);
                positionToPlace    += separation;
            }

            // The second grab block gets the odd soldier. Example: 5 grabbers gives 2 before the
            // chargers and 3 after.
            for (int i = 0, chargersToInvoke = grabSoldiersCount - grabSoldiersCount / 2; i < chargersToInvoke; i++)
            {
                positionToPlace2.x = positionToPlace;
                instance         = Instantiate(m_grabSoldier, positionToPlace2, Quaternion.Euler(0.0f, 180.0f, 0.0f));
	            instance.GetComponent<CardSoldierListener>().m_reina = this;
                m_grabActors.Add(instance);
                positionToPlace += separation;
            }
        }
		
        /// <summary>
        /// Before running, kills every tracked charger and every grab soldier still usable as a
        /// shield. Soldiers already commanded into position or grabbing are left alive. It then
        /// starts the charging animation, sound and pooled particles.
        /// </summary>
        private void StartRunningForCharge()
        {
            m_actorsToKill = new List<GameObject>();
            for (int i = 0; i < m_chargeActors.Count; i++)
            {
                m_actorsToKill.Add(m_chargeActors[i]);
            }
            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_canBeUsedAsShield == true)
                {
                    m_actorsToKill.Add(m_grabActors[i]);
                }
            }
            for (int i = 0; i < m_actorsToKill.Count; i++)
            {
                m_actorsToKill[i].GetComponent<Enemy>().BeginDie("BodyDie");   
            }
            m_animator.SetBool("IsCharging", true);
            AudioManager.Instance.Play(this, m_startChargeSound, true, null, transform.position);
            GameObject particles = ObjectPoolingManager.Instance.GetObject(m_startChargeParticleSystem, true);
            particles.transform.position = transform.position;
            SetState(QueenCommandState.ST_RUNNING_FOR_CHARGE);
        }

        private void InvokeSoldiers()
        {
            m_remainingTimeToInvokeSoldiers = 1.0f;
            SetState(QueenCommandState.ST_INVOKING);
        }

        /// <summary>
        /// The trigger fires before SetState, and the command type is stored first so DoCommand can
        /// read it when the commanding countdown ends.
        /// </summary>
        private void StartDoCommand(CommandType commandType)
        {
            m_animator.SetTrigger("MandarAtaque");
            m_currentCommandType = commandType;
            SetState(QueenCommandState.ST_COMMANDING);
        }

        private float GetCommandTime()
        {
            return 0.5f;
        }

        /// <summary>
        /// False while a soldier is grabbing or chargers are still queued. True if any grab soldier
        /// is still usable as a shield, meaning it has not been commanded yet. Otherwise it needs
        /// at least two chargers. Example: no shield grabbers and one charger gives false.
        /// </summary>
        private bool CanDoCommandChargers()
        {
            if (CanDoCharge() == true)
            {
                return false;
            }
            if (m_pendingToChargeActors.Any())
            {
                return false;
            }
            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_canBeUsedAsShield == true)
                {
                    return true;
                }
            }
            return m_chargeActors.Count > 1;
        }

        /// <summary>
        /// Needs at least one waiting grabber and no soldier currently grabbing.
        /// </summary>
        private bool CanDoCommandChasers()
        {
            if (CanDoCharge() == true)
            {
                return false;
            }
            return m_waitingGrabbers.Count > 0;
        }

        /// <summary>
        /// Returns true only when both lists are empty. Any charger returns false; any non-shield
        /// grabber returns false; and if all grabbers are shields, the final Count &lt; 1 check is
        /// still false while any grabber exists.
        /// </summary>
        private bool CanInvokeSoldiers()
        {
            if (m_chargeActors.Count > 0)
            {
                return false;
            }
            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_canBeUsedAsShield == false)
                {
                    return false;
                }
            }
            return m_grabActors.Count < 1;
        }

        /// <summary>
        /// True as soon as any tracked grab soldier is grabbing. With no grab soldiers it is false.
        /// </summary>
        private bool CanDoCharge()
        {
            if (m_grabActors.Count < 1)
            {
                return false;
            }
            for (int i = 0; i < m_grabActors.Count; i++)
            {
                if (m_grabActors[i].GetComponent<Enemy>().m_isAgarrando == true)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
