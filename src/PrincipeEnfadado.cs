/*
 * Drives a boss enemy as a coroutine state machine. SetState stops every coroutine the component
 * is running and starts the one for the new state, and most state coroutines end by calling
 * SetState for the next. The fight cycles through columns 1 to 3 of m_columns: walk to a column,
 * tear it out, charge and strike the player with it, walk back to the start position, then either
 * launch two projectiles or make a melee attack without a column before moving to the next column.
 * Column 4 is m_rollingColumn, which the boss rides until death while player dodge immunity is
 * recomputed every frame. OnDie picks a death animation from the current state and reports
 * leftover energy to the boss panel; the boss then runs home, transforms and activates m_nextEnemy
 * before destroying itself.
 */
using System;
using UnityEngine;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities;
using Sirenix.OdinInspector;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Utils;
using System.Collections.Generic;
using Velberen.ZPIW.UI;

public partial class PrincipeEnfadado : Enemy
{
    public float m_idleTime = 1.15f;
    public string m_onStartChangeToNextBehaviorEventName = "Enfadado_A_Perfume";

    public float m_frameSonidoAtacar = 20;
    public string m_onEndChangeToNextBehaviorEventName;
    public float m_frameDeAtaque = 30;
    public float m_distanciaParaCorrer = 20f;
    public float m_distanciaParaAtacar = 10f;

    public float m_radioDeDanyo = 1.1f;

    public GameObject m_columnProp;
    public EnemyCollisionVolume m_volumeColumn;
    public Vector2 m_levelDestructionRange;

    /// <summary>
    /// Indexed directly by m_currentColumn, which takes the values 1 to 3 for these columns, so the
    /// list needs at least four entries; entry 0 is never read by this class.
    /// </summary>
    public List<ColumnData> m_columns;
    /// <summary>
    /// Serves as column 4: the last column, which the boss rides instead of swinging.
    /// </summary>
    [FoldoutGroup("RollingColumn")] public RollingCollumn m_rollingColumn;
    [FoldoutGroup("Melee attack")] public MeleeAttack m_meleeAttack;
    public RollingColumnEnemy m_rollingColumnEnemy;
    /// <summary>
    /// Each non-null entry is killed in OnDie, so these enemies do not outlive this phase.
    /// </summary>
    public Enemy[] m_blockingEnemies;

    public float m_minDestructionLevelToGoToRollingColumnDirectly = 0.45f;
    public CameraOrientation m_cameraOrientation;

    public string m_columnMeshName = "columna";
    public string m_columnDamageZoneName = "vol_columna";
    public string m_defaultCamera = "camara_por_defecto";


    /// <summary>
    /// Two states, ST_MELEE_WITH_COLUM_ATTACK and ST_MELEE_ATTACK, run no coroutine. They only
    /// choose the attack data and move straight on to ST_MELEE_WALKING. ST_UNDEFINED starts
    /// nothing.
    /// </summary>
    private enum StatePrincipeEnfadado
    {
        ST_IDLE,
        ST_STOPPED,
        ST_KISSING,
        ST_WALKING_TO_COLUMN,
        ST_TAKING_COLUMN,
        ST_ROLLING_WITH_COLUMN,
        ST_MELEE_WITH_COLUM_ATTACK,
        ST_MELEE_ATTACK,
        ST_MELEE_WALKING,
        ST_MELEE_RUNNING,
        ST_MELEE_ATTACKING,
        ST_MELEE_RETURNING,
        ST_GOING_TO_CHANGE_NEXT_BEHAVIOR,
        ST_RUNNING_TO_BORN_POSITION,
        ST_CHANGING_TO_NEXT_BEHAVIOR,
        ST_UNDEFINED
    };

    /// <summary>
    /// Read by PlayAnimationAndEffects to choose the death animation, so it must still hold the
    /// living state when OnDie runs.
    /// </summary>
    private StatePrincipeEnfadado m_currentStatePrincipe;
    private StatePrincipeEnfadado m_previousStatePrincipe;


    private float m_remainingIdleTime;
    /// <summary>
    /// Holds the delay returned by PlayAnimationAndEffects: 0, 1.167 or 1.33 seconds before the
    /// boss runs back home.
    /// </summary>
    private float m_remainingTimeToGoToBornPosition;

    private float m_remainingTimeToCheckLife = 3;

    /// <summary>
    /// A value of 1 to 3 selects an entry of m_columns and 4 selects the rolling column. It only
    /// grows after a melee made with a column.
    /// </summary>
    private int m_currentColumn = 1;
    private ColumnData m_currentColimnData;
    private GameObject m_currentColumnObject;
    public AudioData m_attackSoundInstance;

    private float m_takingColumnRemainingTime;
    private float m_takingColumnTakeColumnRemainingTime;

    private MeleeAttack m_currentMeleeAttackData;

    private float m_meleeReturnRemainingTime;

    /// <summary>
    /// True while attacking with a torn-out column (columns 1 to 3) and false for the melee without
    /// a column. UpdateMeleeReturning uses it to decide whether the column counter advances.
    /// </summary>
    private bool m_isMeleeWithColumn;

    /// <summary>
    /// Created on the first attack and then reused, with every timer overwritten for each attack.
    /// </summary>
    private MeleeAttackTimes m_meleeTimes;
    private float m_remainingTimeToHideColumn;
    public GameObject m_dieParticles;

    public AudioData m_dieSound;

    /// <summary>
    /// Captured once in Start. Each melee walks back here, and the death sequence runs here before
    /// the transformation.
    /// </summary>
    Vector3 m_bornPosition;

    float m_rollingAnimationRemainingTime;
    /// <summary>
    /// Starts true, so the first 4-second flip in UpdateRollingWithColumn switches to forwards
    /// rolling and fires the forwards event.
    /// </summary>
    bool m_rollingBackwards;

    GameObject m_currentRollingParticles;

    /// <summary>
    /// When set, SetStateOrChangeLastColumn skips any remaining normal columns and sends the boss
    /// straight to column 4.
    /// </summary>
    bool m_forceRollingState;

    public LayerMask m_meleeLayerMask;

    public GameObject m_nextEnemy;

    public GameObject m_besoProp;
    public GameObject m_perfumeProp;

    /// <summary>
    /// Recomputed every rolling frame: both are cleared, then at most one is set, and only while
    /// rolling backwards.
    /// </summary>
    private bool m_playerDodgeLeftInmunity = true;
    private bool m_playerDodgeRightInmunity = true;

    #region Unity
    public override void Start()
    {
        base.Start();
        m_remainingTimeToCheckLife = 3;
        m_currentColumn = 1;
        // Recorded after base.Start, so the home position is wherever the boss stands when the
        // scene begins.
        m_bornPosition = this.transform.position;

        m_rollingBackwards = true;

        m_playerDodgeLeftInmunity = true;
        m_playerDodgeRightInmunity = true;

        // IntroState waits 0.3 s and then enters ST_IDLE, which starts the column cycle.
        StartCoroutine(IntroState());
    }
    #endregion

    /// <summary>
    /// Every state change goes through here. The previous state is kept, then StopAllCoroutines
    /// runs before the new state's coroutine starts.
    /// </summary>
    private void SetState(StatePrincipeEnfadado newState)
    {
        m_previousStatePrincipe = m_currentStatePrincipe;
        m_currentStatePrincipe = newState;

        // This halts the old state's loop and also any pending timers (hit checks, particle and
        // hide delays, return timers). A state change therefore cancels everything that was
        // scheduled for the old state.
        StopAllCoroutines();
        if (m_debug)
        {
            Debug.Log("<color=#C8C8FF>" + this.name + " pasa al estado: </color>" + newState);
        }

        switch (newState)
        {
            case StatePrincipeEnfadado.ST_IDLE:
                StartCoroutine(UpdateIdle());
                break;
            case StatePrincipeEnfadado.ST_STOPPED:
                StartCoroutine(UpdateStopped());
                break;
            case StatePrincipeEnfadado.ST_KISSING:
                StartCoroutine(UpdateKissing());
                break;
            case StatePrincipeEnfadado.ST_WALKING_TO_COLUMN:
                StartCoroutine(UpdateWalkingToColumn());
                break;
            case StatePrincipeEnfadado.ST_TAKING_COLUMN:
                StartCoroutine(UpdateTakingColumn());
                break;
            case StatePrincipeEnfadado.ST_MELEE_WALKING:
                StartCoroutine(UpdateMeleeWalking());
                break;
            case StatePrincipeEnfadado.ST_MELEE_RUNNING:
                StartCoroutine(UpdateMeleeRunning());
                break;
            case StatePrincipeEnfadado.ST_MELEE_ATTACKING:
                StartCoroutine(UpdateMeleeAttacking());
                break;
            case StatePrincipeEnfadado.ST_MELEE_RETURNING:
                StartCoroutine(UpdateMeleeReturning());
                break;
            case StatePrincipeEnfadado.ST_ROLLING_WITH_COLUMN:
                StartCoroutine(UpdateRollingWithColumn());
                break;
            // This call and the ST_MELEE_ATTACK call below are plain methods. They immediately
            // call SetState again for ST_MELEE_WALKING.
            case StatePrincipeEnfadado.ST_MELEE_WITH_COLUM_ATTACK:
                UpdateMeleeWithColumAttack();
                break;
            case StatePrincipeEnfadado.ST_MELEE_ATTACK:
                UpdateMeleeAttack();
                break;
            case StatePrincipeEnfadado.ST_GOING_TO_CHANGE_NEXT_BEHAVIOR:
                StartCoroutine(UpdateGoingToChangeNextBehavior());
                break;
            case StatePrincipeEnfadado.ST_RUNNING_TO_BORN_POSITION:
                StartCoroutine(UpdateRunningToBornPosition());
                break;
            case StatePrincipeEnfadado.ST_CHANGING_TO_NEXT_BEHAVIOR:
                StartCoroutine(UpdateChangingToNextBehavior());
                break;
            default:

                break;
        }
    }


    /// <summary>
    /// The short delay lets the scene settle before the state machine begins.
    /// </summary>
    private System.Collections.IEnumerator IntroState()
    {
        yield return WaitForSecondsWithPause(0.3f);
        SetState(StatePrincipeEnfadado.ST_IDLE);
    }

    /// <summary>
    /// The boss faces the front and stays immune for m_idleTime seconds (1.15 by default), then
    /// heads for the current column.
    /// </summary>
    private System.Collections.IEnumerator UpdateIdle()
    {
        LookAtFront();
        m_remainingIdleTime = m_idleTime;

        m_isInmune = true;
        yield return WaitForSecondsWithPause(m_remainingIdleTime);
        m_isInmune = false;
        SetState(StatePrincipeEnfadado.ST_WALKING_TO_COLUMN);
    }

    /// <summary>
    /// Stands still facing the front, immune, until another state is set.
    /// </summary>
    private System.Collections.IEnumerator UpdateStopped()
    {
        m_mirarEnDireccion = false;
        LookAtFront();
        m_animator.SetTrigger("Parar");
        m_isInmune = true;
        yield break;
    }

    private System.Collections.IEnumerator UpdateWalkingToColumn()
    {
        m_mirarEnDireccion = true;

        // Values 1 to 3 walk to a normal column's m_position, and 4 walks to the rolling column.
        // Any other value logs an error, yet the state still moves on to ST_TAKING_COLUMN below.
        if (m_currentColumn < 4)
        {
            // m_currentColimnData is set here, so ST_TAKING_COLUMN, the melee with a column and
            // PlayAnimationAndEffects all read the data of this column.
            m_currentColimnData = m_columns[m_currentColumn];
            m_animator.SetInteger("CurrentColumn", m_currentColumn);
            m_animator.SetTrigger("Andar");

            var eventos = EventManager.Instance.SearchForEvent(m_currentColimnData.m_takeColumnEventName);
            yield return this.StartCoroutine(GoToPosition(m_currentColimnData.m_position));
        }
        else if (m_currentColumn == 4)
        {
            m_animator.SetInteger("CurrentColumn", 4);
            m_animator.SetTrigger("Andar");

            var eventos = EventManager.Instance.SearchForEvent(m_rollingColumn.m_takeColumnEventName);
            yield return this.StartCoroutine(GoToPosition(m_rollingColumn.m_position));
        }
        else
        {
            Debug.LogError(" se esta intentado ir a una columna que no existe (no esta entre 1 y 4)");
        }
        // Reached only after GoToPosition has finished, because the coroutine above was yielded
        // on.
        SetState(StatePrincipeEnfadado.ST_TAKING_COLUMN);

    }

    /// <summary>
    /// Tears out the current column. The total wait always equals GetArrancarCurrentColumnDuration,
    /// split at the take frame, where the column prop appears and the scene column is damaged.
    /// </summary>
    private System.Collections.IEnumerator UpdateTakingColumn()
    {

        SetPlayerTransform();

        m_mirarEnDireccion = false;
        m_rotationSpeed = 100;

        if (m_currentColumn < 4)
        {
            m_takingColumnRemainingTime = GetArrancarCurrentColumnDuration();
            // Frames are converted at 30 per second. For example, a take frame of 45 gives 45 / 30
            // = 1.5 s, and for column 1 the second wait is then 2.667 - 1.5 = 1.167 s.
            m_takingColumnTakeColumnRemainingTime = m_currentColimnData.m_takeColumnFrame / 30f;

            m_animator.SetTrigger("Arrancar");

            m_isInmune = true;

            yield return WaitForSecondsWithPause(m_takingColumnTakeColumnRemainingTime);

            // This turns the boss toward the player, with a step argument of 50, at the moment the
            // column is pulled.
            RotateStepToPoint(GetTargetPlayerPosition(), 50f);

            m_isInmune = false;
            m_columnProp.SetActive(true);
            m_volumeColumn.gameObject.SetActive(true);
            // A normal column's volume gets 5000 energy and does not touch m_changesEnergyBar.
            // OnDie relies on that difference when it reports energy.
            m_volumeColumn.m_zone.m_energy = 5000;

            // GameObject.Find looks the column up by name, so the scene object must carry exactly
            // m_meshColumnName. It is made destructible before taking 50 damage.
            var column = GameObject.Find(m_currentColimnData.m_meshColumnName).GetComponent<DestructibleElement>();
            column.m_parameters.m_indestructible = false;
            column.TakeDamage(DamageType.Normal, 50);

            yield return WaitForSecondsWithPause(m_takingColumnRemainingTime - m_takingColumnTakeColumnRemainingTime);
            SetState(StatePrincipeEnfadado.ST_MELEE_WITH_COLUM_ATTACK);
        }
        else if (m_currentColumn == 4)
        {
            m_takingColumnRemainingTime = GetArrancarCurrentColumnDuration();
            m_takingColumnTakeColumnRemainingTime = m_rollingColumn.m_takeColumnFrame / 30f;

            m_isInmune = true;
            // The boss is turned to 180 degrees around Y before climbing onto the rolling column,
            // and is not turned toward the player.
            transform.rotation = Quaternion.Euler(0, 180f, 0);
            m_animator.SetTrigger("Arrancar");

            yield return WaitForSecondsWithPause(m_takingColumnTakeColumnRemainingTime);

            m_columnProp.SetActive(true);
            m_volumeColumn.gameObject.SetActive(true);
            // Only the rolling column's volume feeds the energy bar, with 250 energy. This is the
            // amount OnDie assumes for a volume that does not change the bar.
            m_volumeColumn.m_zone.m_energy = 250;
            (m_volumeColumn as PrincipeEnfadadoCollisionVolume).m_changesEnergyBar = true;

            var column = GameObject.Find(m_rollingColumn.m_meshColumnName).GetComponent<DestructibleElement>();
            column.m_parameters.m_indestructible = false;
            column.TakeDamage(DamageType.Normal, 50);

            yield return WaitForSecondsWithPause(m_takingColumnRemainingTime - m_takingColumnTakeColumnRemainingTime);

            Debug.Log("Termina la animacion al subir a la columna; " + transform.rotation.eulerAngles);
            m_isInmune = false;
            SetState(StatePrincipeEnfadado.ST_ROLLING_WITH_COLUMN);
        }
        else
        {
            Debug.LogError(" se esta intentado pillar una columna que no existe (no esta entre 1 y 4)");
        }
    }

    /// <summary>
    /// With a column, the attack data comes from the current column entry rather than from
    /// m_meleeAttack.
    /// </summary>
    private void UpdateMeleeWithColumAttack()
    {
        m_isMeleeWithColumn = true;
        m_currentMeleeAttackData = m_currentColimnData.m_meleeAttack;
        SetState(StatePrincipeEnfadado.ST_MELEE_WALKING);
    }

    private System.Collections.IEnumerator UpdateMeleeWalking()
    {
        // With a column, walking is skipped: the start event fires and the boss goes straight to
        // running.
        if (m_isMeleeWithColumn)
        {
            var eventos = EventManager.Instance.SearchForEvent(m_currentMeleeAttackData.m_startEvent);

            SetState(StatePrincipeEnfadado.ST_MELEE_RUNNING);
        }
        else
        {
            m_animator.SetInteger("CurrentColumn", 0);
            m_animator.SetTrigger("Andar");
            m_mirarEnDireccion = true;
            var eventos = EventManager.Instance.SearchForEvent(m_currentMeleeAttackData.m_startEvent);
            Vector3 target = GetTargetPlayerPosition();
            // The loop is entered only when the boss is farther than m_attackDistance. It then
            // stops once within m_runDistance, moving at 6 units per second and facing the player
            // each frame.
            bool isOnPosition = Vector3.Distance(m_transform.position, GetTargetPlayerPosition()) <= m_currentMeleeAttackData.m_attackDistance;
            while (!isOnPosition)
            {
                // While the pause flag is set the boss freezes here. The same pattern appears in
                // every movement loop.
                while (m_isPause.Value)
                {
                    yield return null;
                }
                target = GetTargetPlayerPosition();
                transform.LookAt(target);
                transform.position = Vector3.MoveTowards(transform.position, target, 6f * Time.deltaTime);
                if (Vector3.Distance(m_transform.position, target) <= m_currentMeleeAttackData.m_runDistance)
                {
                    isOnPosition = true;
                }
                yield return null;
            }
            SetState(StatePrincipeEnfadado.ST_MELEE_RUNNING);
        }
    }

    private System.Collections.IEnumerator UpdateMeleeRunning()
    {
        m_animator.SetTrigger("Correr");

        m_mirarEnDireccion = true;
        // Arrival is measured against GetTargetPlayerPosition(true), while movement heads for
        // GetTargetPlayerPosition().
        bool isOnPosition = Vector3.Distance(m_transform.position, GetTargetPlayerPosition(true)) <= m_currentMeleeAttackData.m_attackDistance;
        while (!isOnPosition)
        {
            while (m_isPause.Value)
            {
                yield return null;
            }
            var target = GetTargetPlayerPosition() - m_transform.position;

            // RotateTowards with a maxRadiansDelta of Time.deltaTime turns the facing by at most 1
            // radian per second, so the charge curves toward a moving player rather than snapping.
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(m_transform.forward, target.normalized, Time.deltaTime, 0f));
            transform.position = Vector3.MoveTowards(transform.position, GetTargetPlayerPosition(), 6f * Time.deltaTime);
            if (Vector3.Distance(m_transform.position, GetTargetPlayerPosition(true)) <= m_currentMeleeAttackData.m_attackDistance)
            {
                isOnPosition = true;
            }
            yield return null;
        }
        SetState(StatePrincipeEnfadado.ST_MELEE_ATTACKING);
    }

    private System.Collections.IEnumerator UpdateMeleeAttacking()
    {
        // Turning is handed over to the explicit LookAt below, which aims once at the start of the
        // strike.
        m_mirarEnDireccion = false;
        m_animator.SetTrigger("Arremeter");
        transform.LookAt(GetTargetPlayerPosition(true));

        if (m_meleeTimes == null)
        {
            m_meleeTimes = new MeleeAttackTimes();
        }

        if (m_isMeleeWithColumn)
        {
            // All column timings are animation frames divided by 30. For example, a hide frame of
            // 60 hides the column prop 2 s into the strike.
            m_remainingTimeToHideColumn = m_currentColimnData.m_attackHideColumnFrame / 30f;

            m_meleeTimes.m_remainingTime = GetArremeterCurrentColumnAttackTime();
            m_meleeTimes.m_remainingTimeToHit = m_currentMeleeAttackData.m_attackFrame / 30f;
            m_meleeTimes.m_remainingTimeToParticles = m_currentMeleeAttackData.m_attackParticleFrame / 30f;
            m_meleeTimes.m_remainingTimeToSound = m_currentMeleeAttackData.m_attackFrame / 30f;
        }
        else
        {
            // Without a column the prop is hidden at once, and the fixed timings below apply: a
            // 2.15 s attack, the hit at 1 s, particles at once and the sound at 0.66 s.
            m_remainingTimeToHideColumn = 0f;

            m_meleeTimes.m_remainingTime = 2.15f;
            m_meleeTimes.m_remainingTimeToHit = 1;
            m_meleeTimes.m_remainingTimeToParticles = 0;
            m_meleeTimes.m_remainingTimeToSound = 0.66f;
        }
        // The boss stays immune for the whole strike. SetMeleeReturningAfterTime lifts the
        // immunity when it enters the return.
        m_isInmune = true;
        var eventos = EventManager.Instance.SearchForEvent(m_currentMeleeAttackData.m_attackEventName);

        // When this timer ends, its SetState call stops every other timer started here. A hit,
        // particle or hide delay longer than m_remainingTime therefore never fires.
        Coroutine waitEndAttack = StartCoroutine(SetMeleeReturningAfterTime(m_meleeTimes.m_remainingTime));
        // Without a column the swing sound is scheduled separately. With a column the sound plays
        // from CheckHitAfterTime at the hit moment.
        if (!m_isMeleeWithColumn)
        {
            AudioManager.Instance.PlayDelayed(this,m_meleeAttack.m_attackSound, m_meleeTimes.m_remainingTimeToSound,false);
            StartCoroutine(CheckHitAfterTime(m_meleeTimes.m_remainingTimeToHit, m_meleeAttack.m_damageRadius));
        }
        else
        {
            StartCoroutine(CheckHitAfterTime(m_meleeTimes.m_remainingTimeToHit, m_currentMeleeAttackData.m_damageRadius, m_currentMeleeAttackData.m_attackSound));
        }

        StartCoroutine(ShowMeleeParticles(m_meleeTimes.m_remainingTimeToParticles));
        StartCoroutine(HideAfterTime(m_remainingTimeToHideColumn));
        StartCoroutine(SetMeleeReturningAfterTime(m_meleeTimes.m_remainingTime));
        yield return waitEndAttack;
    }

    /// <summary>
    /// Hides only the visual prop. The damage volume keeps its state.
    /// </summary>
    private System.Collections.IEnumerator HideAfterTime(float time)
    {
        yield return WaitForSecondsWithPause(time);
        if (m_debug)
        {
            Debug.Log("Se desactiva columna");
        }
        m_columnProp.SetActive(false);
    }

    private System.Collections.IEnumerator ShowMeleeParticles(float time)
    {
        // With a zero delay nothing yields, so the particles spawn synchronously inside
        // StartCoroutine.
        if (time > 0)
        {
            yield return WaitForSecondsWithPause(time);

        }
        // This branches on m_currentColumn alone. During a melee without a column the counter has
        // already advanced, so after column 1's melee it is 2, and the column-2 placement is used
        // with m_meleeAttack's particles. After column 3's melee the counter is 4, which falls to
        // the last branch.
        if (m_currentColumn == 2)
        {
            var particlesPosition = this.m_columnProp.GetComponentInChildren<Transform>().transform.position ;
            particlesPosition.y = 0;
            Instantiate(m_currentMeleeAttackData.m_attackParticles, particlesPosition, transform.rotation);
        }
        else if (m_currentColumn == 1)
        {
            // Column 1 spawns the particles at the boss's own position, keeping its height.
            Instantiate(m_currentMeleeAttackData.m_attackParticles, transform.position, transform.rotation);
        }
        else if (m_currentColumn == 3)
        {
            var particlesPosition = m_columnProp.transform.position;
            // The spawn point is 2.5 units from the prop toward the player, then dropped to y = 0.
            particlesPosition += (GetTargetPlayerPosition() - transform.position).normalized * 2.5f;
            particlesPosition.y = 0;
            Instantiate(m_currentMeleeAttackData.m_attackParticles, particlesPosition, transform.rotation);
        }
        else
        {
            Instantiate(m_currentMeleeAttackData.m_attackParticles, transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Runs during the death sequence and hides both the prop and its damage volume.
    /// </summary>
    private System.Collections.IEnumerator HideAfterTimeOnDeath()
    {
        yield return WaitForSecondsWithPause(0f);
        m_columnProp.SetActive(false);
        m_volumeColumn.gameObject.SetActive(false);
    }

    /// <summary>
    /// After the delay, the optional impact sound plays and then melee damage is applied within
    /// radius against m_meleeLayerMask.
    /// </summary>
    private System.Collections.IEnumerator CheckHitAfterTime(float time, float radius, AudioData impactSound = null)
    {
        yield return WaitForSecondsWithPause(time);
        if (impactSound != null)
        {
            AudioManager.Instance.Play(this, impactSound);
        }
        
        Debug.Log("<color=#FF994E>¡El principe hace daño de melee con un radio de " + radius + "m tras "+ time + " segundos!</color>");
        DoMeleeDamageToPlayer(radius, m_meleeLayerMask);
    }

    /// <summary>
    /// Ends the strike: immunity is cleared and the boss starts returning home.
    /// </summary>
    private System.Collections.IEnumerator SetMeleeReturningAfterTime(float time)
    {
        yield return WaitForSecondsWithPause(time);
        m_isInmune = false;
        SetState(StatePrincipeEnfadado.ST_MELEE_RETURNING);
    }

    private System.Collections.IEnumerator UpdateMeleeReturning()
    {
        m_animator.SetTrigger("Volver");

        // The point where the strike ended is stored once. The boss keeps looking at it while
        // walking back, so it retreats facing the spot it attacked.
        var targetRotation = transform.position;
        var target = m_bornPosition;

        m_mirarEnDireccion = false;
        bool isOnPosition = false;
        while (!isOnPosition)
        {
            while (m_isPause.Value)
            {
                yield return null;
            }
            transform.LookAt(targetRotation);
            transform.position = Vector3.MoveTowards(transform.position, target, 5f * Time.deltaTime);
            // The boss counts as home within 0.1 units, at 5 units per second.
            if (Vector3.Distance(m_transform.position, target) < 0.1)
            {
                isOnPosition = true;
            }
            yield return null;
        }
        LookAtFront();
        m_animator.SetTrigger("Parar");

        // Only a melee made with a column advances the column counter and then picks a random
        // interlude. A melee without a column goes back to walking toward the same, already
        // advanced column.
        if (m_isMeleeWithColumn)
        {
            m_currentColumn++;
            SelectNewAvailableState();
        }
        else
        {
            SetStateOrChangeLastColumn(StatePrincipeEnfadado.ST_WALKING_TO_COLUMN);
        }
    }

    /// <summary>
    /// m_forceRollingState overrides the requested state: the counter is set to 4 and the boss
    /// walks to the rolling column.
    /// </summary>
    private void SetStateOrChangeLastColumn(StatePrincipeEnfadado state)
    {
        if (m_forceRollingState)
        {
            m_currentColumn = 4;
            SetState(StatePrincipeEnfadado.ST_WALKING_TO_COLUMN);
            return;
        }
        SetState(state);
    }

    /// <summary>
    /// The boss stays in this state until m_isDead is set. It only flips the rolling direction and
    /// updates dodge immunity.
    /// </summary>
    private System.Collections.IEnumerator UpdateRollingWithColumn()
    {
        AudioManager.Instance.Play(this, m_rollingColumn.m_rollingSound, false);

        // Special evasion for the players is tied to the column prop, and the camera is locked
        // onto the first grandchild of the boss transform.
        m_mainPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(true, m_columnProp.transform);
        m_cameraOrientation.SetStaticMode(true, transform.GetChild(0).GetChild(0));

        m_currentRollingParticles = Instantiate(m_rollingColumn.m_rollingParticles, transform.position, Quaternion.identity);
        // The particles sit 1.5 units below that grandchild and are parented to it, so they follow
        // the rolling column.
        m_currentRollingParticles.transform.position = transform.GetChild(0).GetChild(0).position + (Vector3.down * 1.5f); //<- las particulas se adjuntan a la base de la columna o a la propia columna para sery se instancien dentro de la columna
        m_currentRollingParticles.transform.SetParent(transform.GetChild(0).GetChild(0));

        m_rollingColumnEnemy.m_isRolling = true;

        // One frame passes before the loop starts.
        yield return null;

        bool isDone = false;
        float animationTime = 0;
        while (!m_isDead)
        {
            SetPlayerTransform();
            if (m_secondaryPlayerTransform != null)
            {
                m_secondaryPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(true, m_columnProp.transform);
            }

            // Accumulated frame time flips the direction every 4 s and fires the matching
            // backwards or forwards event.
            animationTime += Time.deltaTime;
            if(animationTime >= 4f)
            {
                m_rollingBackwards = !m_rollingBackwards;

                if (m_rollingBackwards)
                {
                    EventManager.Instance.SearchForEvent(m_rollingColumn.m_startRollingBackwardsEventName);
                }
                else
                {
                    EventManager.Instance.SearchForEvent(m_rollingColumn.m_startRollingForwardsEventName);
                }
                animationTime = 0;
            }


            var targetPosition = m_mainPlayerTransform.position;
            // The column point takes the player's z, so the distance ignores depth. For example, a
            // boss at (2, 0, 5) and a player at (5, 0, -3) gives distance 3.
            var columnPosition = new Vector3(this.transform.position.x, this.transform.position.y, targetPosition.z);
            float distance = Vector3.Distance(targetPosition, columnPosition);

            bool lastLeftDodgeInmunity = m_playerDodgeLeftInmunity;
            bool lastrightDodgeInmunity = m_playerDodgeRightInmunity;

            m_playerDodgeLeftInmunity = false;
            m_playerDodgeRightInmunity = false;

            // Inside the dodge band, and only while rolling backwards, the player's side decides
            // the immunity: diference.x < 0 gives left and > 0 gives right. In the example above
            // the right side would apply.
            if (distance >= m_rollingColumn.m_minDistanceToDodge && distance <= m_rollingColumn.m_maxDistanceToDodge)
            {
                Vector3 diference = targetPosition - columnPosition;
                diference.Normalize();
                    m_playerDodgeLeftInmunity = (m_rollingBackwards && diference.x < 0);
                    m_playerDodgeRightInmunity = (m_rollingBackwards && diference.x > 0);
            }
            yield return null;
        }
        // OnDie sets m_isDead and then calls SetState, whose StopAllCoroutines halts this
        // coroutine. The same teardown is therefore repeated in UpdateGoingToChangeNextBehavior.
        AudioManager.Instance.Stop(this, m_rollingColumn.m_rollingSound);

        m_cameraOrientation.SetStaticMode(false, transform.GetChild(0).GetChild(0));
        m_mainPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(false, null);
        if (m_secondaryPlayerTransform != null)
        {
            m_secondaryPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(false, null);
        }
    }

    /// <summary>
    /// Selects m_meleeAttack, marks the attack as having no column, and then walks toward the
    /// player.
    /// </summary>
    private void UpdateMeleeAttack()
    {
        m_isMeleeWithColumn = false;
        m_currentMeleeAttackData = m_meleeAttack;
        SetState(StatePrincipeEnfadado.ST_MELEE_WALKING);
    }

    /// <summary>
    /// Releases special evasion, the static camera and the rolling sound, then waits for the death
    /// animation delay before running home.
    /// </summary>
    private System.Collections.IEnumerator UpdateGoingToChangeNextBehavior()
    {
        m_mainPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(false, null);
        if (m_secondaryPlayerTransform != null)
        {
            m_secondaryPlayerTransform.GetComponent<PlayerEvasion>().SetSpecialEvasion(false, null);
        }
        m_cameraOrientation.SetStaticMode(false, transform.GetChild(0).GetChild(0));
        m_cameraOrientation.CheckEvent(m_defaultCamera);
        AudioManager.Instance.Stop(this, m_rollingColumn.m_rollingSound);

        // With no death delay, as when dying without a column, the prop disappears immediately.
        if (m_remainingTimeToGoToBornPosition <= 0)
        {
            m_columnProp.SetActive(false);
        }
        StartCoroutine(HideAfterTimeOnDeath());

        yield return WaitForSecondsWithPause(m_remainingTimeToGoToBornPosition);

        SetState(StatePrincipeEnfadado.ST_RUNNING_TO_BORN_POSITION);
    }

    private System.Collections.IEnumerator UpdateRunningToBornPosition()
    {
        // Any running event is stopped first, and the boss stays immune while it runs home at 5
        // units per second.
        EventManager.Instance.TryToStopEvent();
        m_isInmune = true;
        m_animator.SetTrigger("Correr");


        yield return this.StartCoroutine(GoToPosition(m_bornPosition));
        m_cameraOrientation.CheckEvent(m_defaultCamera);
        SetState(StatePrincipeEnfadado.ST_CHANGING_TO_NEXT_BEHAVIOR);
    }

    /// <summary>
    /// Once home, the boss plays the transformation, activates m_nextEnemy and destroys this
    /// object.
    /// </summary>
    private System.Collections.IEnumerator UpdateChangingToNextBehavior()
    {
        m_isInmune = true;
        LookAtFront();

        m_perfumeProp.SetActive(true);
        m_animator.SetTrigger("Mutar");
        EventManager.Instance.SearchForEvent(m_onStartChangeToNextBehaviorEventName);

        // This fixed wait separates the start and end events of the transformation.
        yield return WaitForSecondsWithPause(3.866f);

        EventManager.Instance.SearchForEvent(m_onEndChangeToNextBehaviorEventName);

        m_nextEnemy.SetActive(true);
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Keeps the boss's x and y and sets z to 0, so it faces along the z axis toward the z = 0
    /// plane.
    /// </summary>
    private void LookAtFront()
    {
        Vector3 target = transform.position;
        target.z = 0;
        transform.LookAt(target);
    }


    /// <summary>
    /// Shared walker: it faces the target, moves 5 units per second and finishes within 0.1 units.
    /// Callers that yield on it resume only after arrival.
    /// </summary>
    private System.Collections.IEnumerator GoToPosition(Vector3 target)
    {

        bool isOnPosition = false;
        while (!isOnPosition)
        {
            while (m_isPause.Value)
            {
                yield return null;
            }

            transform.LookAt(target);
            transform.position = Vector3.MoveTowards(transform.position, target, 5f * Time.deltaTime);
            if (Vector3.Distance(m_transform.position, target) < 0.1)
            {
                isOnPosition = true;
            }
            yield return null;
        }
    }


    /// <summary>
    /// Este tiempo corresponde con el tiempo que tarda el principe en coger la coluna actual, es decir, coger la columna 1 (de las tres antes de la bola de fuego) cuesta 2.667, las otras 2 columnas 2.5 y 3.33.
    /// El principe tiene que tardar este tiempo en total (la animacion entera + el tiempo que haya escogido para hacer la animación de coger la columna X)
    /// Excepción, para la columna de destrucción cuesta 3.17.
    /// Devuelve 0 si no esta entre la 1 y la 4.
    /// </summary>
    private float GetArrancarCurrentColumnDuration()
    {
        switch (m_currentColumn)
        {
            case 1: return 2.667f;
            case 2: return 2.5f;
            case 3: return 3.33f;
            case 4: return 3.17f;
            default: Debug.LogError("Se esta pidiendo el tiempo de currentColumn pero current column no va de 1 a 4"); return 0;
        }
    }
    /// <summary>
    /// Full strike length in seconds for the column in hand. It is used only for melee with a
    /// column, where the counter is 1 to 3. For example, column 2 returns to the boss after 2 s.
    /// </summary>
    private float GetArremeterCurrentColumnAttackTime()
    {
        switch (m_currentColumn)
        {
            case 0: return 2.167f;
            case 1: return 2.7f;
            case 2: return 2f;
            case 3: return 2.2f;
            default: Debug.LogError("Se esta pidiendo el tiempo de currentColumn pero current column no va de 1 a 4"); return 2.7f;
        }
    }


    #region Public API

    /// <summary>
    /// Forwards the request to every collider's PrincipeEnfadadoCollisionVolume and to the
    /// PrincipePerfume on m_nextEnemy. Each collider must carry that component.
    /// </summary>
    public void AddEnergyToBar()
    {
        for(int i = 0; i < m_colliders.Length;i++)
        {
            var collider = m_colliders[i].GetComponent<PrincipeEnfadadoCollisionVolume>();
            collider.AddEnergyToBar();
        }
        m_nextEnemy.GetComponent<PrincipePerfume>().AddEnergyToBar();
    }

    public void OnDie(BossEnergyPanel energyPanel)
    {
        // This must run before SetState, because it reads the living state to choose the animation
        // and the delay.
        m_remainingTimeToGoToBornPosition = PlayAnimationAndEffects();

        m_isInmune = true;
        m_haveBeginDie = true;
        m_isDead = true;

        // Any energy still left in each collision volume that changes the bar is reported to the
        // boss panel, so the bar loses this phase's share on death; a volume that does not change
        // it is the column before it rolls (a normal column's volume holds 5000), whose rolling
        // share of 250 is still on the bar. Every collider is expected to carry a
        // PrincipeEnfadadoCollisionVolume.
        foreach (var collider in m_colliders)
        {
            var volumeColumn = collider.GetComponent<PrincipeEnfadadoCollisionVolume>();
            var energy = volumeColumn.m_changesEnergyBar ? volumeColumn.m_zone.m_energy : 250;
            if (energy > 0)
            {
                energyPanel.OnDamageReceived(string.Empty, energy, energy, true);
            }
        }

        // Null entries are skipped, and KillEnemy is called with false for the rest.
        foreach (var blockingEnemy in m_blockingEnemies)
        {
            if(blockingEnemy != null)
            {
                blockingEnemy.KillEnemy(false);
            }

        }

        SetState(StatePrincipeEnfadado.ST_GOING_TO_CHANGE_NEXT_BEHAVIOR);
    }

    /// <summary>
    /// Plays the death animation that matches the current state and returns the delay in seconds
    /// before the boss runs home.
    /// </summary>
    private float PlayAnimationAndEffects()
    {
        switch (m_currentStatePrincipe)
        {
            case StatePrincipeEnfadado.ST_MELEE_WALKING:
            case StatePrincipeEnfadado.ST_MELEE_RUNNING:
                if (m_isMeleeWithColumn)
                {
                    m_animator.SetTrigger("Morir");

                    AudioManager.Instance.Play(this, m_currentColimnData.m_death.m_sound);
                    Instantiate(m_currentColimnData.m_death.m_particles, transform.position, Quaternion.identity);

                    Debug.Log("el boss ha muerto con una columna en la mano, devuelvo 1.33 o 1.63");

                    // Dying with column 3 in hand waits 1.33 s, and dying with column 1 or 2 waits
                    // 1.167 s.
                    if (m_currentColumn == 3)
                    {
                        return 1.33f;
                    }
                    return 1.167f;
                }
                else
                {
                    m_animator.SetTrigger("Morir");
                    m_animator.SetBool("IsDyingWithoutColumn", true);

                    AudioManager.Instance.Play(this, m_dieSound);
                    Instantiate(m_dieParticles, transform.position, Quaternion.identity);

                    Debug.Log("el boss ha muerto sin nada en la mano paso a correr directamente");
                    return 0;

                }
            case StatePrincipeEnfadado.ST_ROLLING_WITH_COLUMN:
                m_animator.SetTrigger("Morir");

                // The boss is moved onto the column prop at ground level and turned to 180
                // degrees. The rolling particles are detached and disabled so they stay behind.
                transform.position = new Vector3(m_columnProp.transform.position.x, 0, m_columnProp.transform.position.z);
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

                if (m_currentRollingParticles != null)
                {
                    m_currentRollingParticles.transform.SetParent(null);
                    m_currentRollingParticles.SetActive(false);
                }

                AudioManager.Instance.Play(this, m_rollingColumn.m_death.m_sound);
                StartCoroutine(HideAfterTime(m_rollingColumn.m_death.m_frameToHideColumn));
                Instantiate(m_rollingColumn.m_death.m_particles, transform.position, Quaternion.identity);

                Debug.Log("el boss ha muerto con la columna rodante");
                return 1.33f;
            // Any other state, including the strike itself, triggers Morir with no delay.
            default:
                Debug.Log("el boss no se ha muerto con columna, sino en el estado: " + m_currentStatePrincipe);
                m_animator.SetTrigger("Morir");
                return 0;
        }
    }

    #endregion

    /// <summary>
    /// After each column, the boss chooses with even odds between launching projectiles and making
    /// a melee attack without a column.
    /// </summary>
    private void SelectNewAvailableState()
    {
        if (UnityEngine.Random.value < .5f)
        {
            SetState(StatePrincipeEnfadado.ST_KISSING);
        }
        else
        {
            SetState(StatePrincipeEnfadado.ST_MELEE_ATTACK);
        }
    }

    private System.Collections.IEnumerator UpdateKissing()
    {
        m_animator.SetTrigger("Beso");
        yield return WaitForSecondsWithPause(0.75f);
        // The first projectile lands 1.5 units to the right of the player's target position, at
        // height -0.9. For example, a player at x = 10 gives x = 11.5.
        var besoTargetPosition = GetTargetPlayerPosition(true) + Vector3.right * 1.5f;
        besoTargetPosition.y = -0.9f;
        var besoPrefab = Instantiate(m_besoProp,m_besoProp.transform.position,Quaternion.identity).GetComponent<EnemyProyectile>();
        besoPrefab.gameObject.SetActive(true);
        besoPrefab.StartParabolicLaunch(35, 1, besoTargetPosition, 0f, "x", true , m_projectilesManager);

        // The second projectile lands 3 units to the left of the first, at x = 8.5 in the example,
        // so the two straddle the player.
        besoTargetPosition.x -= 3;
        besoPrefab = Instantiate(m_besoProp, m_besoProp.transform.position, Quaternion.identity).GetComponent<EnemyProyectile>();
        besoPrefab.gameObject.SetActive(true);
        besoPrefab.StartParabolicLaunch(35, 1, besoTargetPosition, 0f, "x", true, m_projectilesManager);
        yield return WaitForSecondsWithPause(0.58000004f);
        SetStateOrChangeLastColumn(StatePrincipeEnfadado.ST_WALKING_TO_COLUMN);
    }
}
