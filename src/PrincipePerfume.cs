/*
 * Controls the perfume prince boss as a chain of coroutines, where each state coroutine starts the
 * next state as its last step. Start records the spawn point, sets left and right margins around
 * it and builds a shuffled lottery of attack states before running the intro.
 * SelectNewAvailableState draws from that lottery and reshuffles when it runs out. The machine-gun
 * attack walks the boss to its spawn point and sends a dwarf toward it every half second. The
 * dwarf-ball attack is added to the lottery only after a PrincipePerfumeVOlumeCOllision sets
 * m_canAttackWithDwarfsBall. OnDie stops every coroutine and switches to the death state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelvaNix;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using UnityEngine;

/// <summary>
/// A dwarf prefab paired with the world position where it is spawned. This class reads only
/// m_dwarve and m_position.
/// </summary>
[Serializable]
public class MachineGunDwarf
{
    public GameObject m_dwarve;
    public Vector3 m_position;
    public float m_lifeTime = 0.45f;

    public MachineGunDwarf(GameObject dwarve)
    {
        m_lifeTime = 0.45f;
        m_dwarve = dwarve;
    }
}

public class PrincipePerfume : Enemy
{
    /// <summary>
    /// SetState has no case for ST_UNDEFINED, so passing it reaches the default branch and throws.
    /// </summary>
    private enum PrincipePerfumeState
    {
        ST_IDLE,
        ST_RUNNING,
        ST_KISSING,
        ST_DWARFS_MACHINE_GUN_WALKING,
        ST_DWARFS_MACHINE_GUN_STARTING,
        ST_DWARFS_MACHINE_GUN_ATTACKING,
        ST_DWARFS_BALL_WALKING,
        ST_DWARFS_BALL_APPEARING,
        ST_DWARFS_BALL_ATTACKING,
        ST_UNDEFINED,
        die
    }

    public float m_timeBeforeStartToAttack = 2.0f;
    public Vector2 m_levelDestructionRange = Vector2.right * 0.4f;
    public string m_defaultCamera = "perfume_camara_por_defecto";

    #region Running

    public float m_runningDistance = 3.5f;
    public float m_marginDistance = 5.0f;

    #endregion

    #region DwarfsBall

    public float m_minLifeToAttackWithDwarfsBall = 0.2f;
    public string m_dwarfsBallStartEventName = "Perfume_Comenzar_Ataque_Bola";
    public GameObject m_perfumeParticles;
    /// <summary>
    /// Every entry is instantiated once each time the dwarf-ball attack starts.
    /// </summary>
    public List<MachineGunDwarf> m_dwarvesForDwarfsBall;
    /// <summary>
    /// Only indices 0 and 1 are read, alternately, so this list needs at least two entries.
    /// </summary>
    public List<MachineGunDwarf> m_dwarvesForDwarfsMachineGun;
    public GameObject m_bolaEnanosProp;
    public GameObject m_particulasCogiendoProyectil;
    /// <summary>
    /// Read only in GenerateNewStates, so setting it takes effect at the next reshuffle, not at
    /// once.
    /// </summary>
    [HideInInspector] public bool m_canAttackWithDwarfsBall;
    /// <summary>
    /// Rebuilt for each dwarf-ball attack. The boss waits for this list to empty or for a timeout
    /// before deciding whether to throw the ball.
    /// </summary>
    [HideInInspector] public List<GameObject> m_shootableDwarves;

    /// <summary>
    /// Attack properties.
    /// </summary>

    private PrincipePerfumeState m_currentPrincipeState;
    private GameObject m_currentPerfumeParticles;
    private float m_remainingIdleTime;

    #endregion

    #region DwarfsMachineGun

    public float m_dwarvesForDwarfsMachineGunAppearTime = 0.5f;
    public float m_dwarvesForDwarfsMachineGunDisappearTime = 0.45f;
    public Vector2 m_dwarfsMachineGunShotsRange = new Vector2(4,8);
    public string m_dwarfsMachineStartEventName = "Perfume_Comenzar_Ataque_Ametrallar";
    public string m_firstTimeDwarfsMachineEventName = "Perfume_Destruir_Vidrieras";

    /// <summary>
    /// Dwarfs Machine Properties.
    /// </summary>
    private Vector3 m_bornPosition;
    private float m_machineGunRemainingTimeToAppearDwarf;
    private int m_machineGunCurrentDwarf;
    /// <summary>
    /// Set to a random count in the starting state and counted down by one per dwarf sent in the
    /// attacking state.
    /// </summary>
    private int m_machineGunRemainingShots;
    private List<MachineGunDwarf> m_machineGunDwarves;
    /// <summary>
    /// Makes the first machine-gun attack fire m_firstTimeDwarfsMachineEventName and every later
    /// one fire m_dwarfsMachineStartEventName.
    /// </summary>
    private bool m_firstMachineGunAttack;

    /// <summary>
    /// Starts at 2.4 seconds and is reduced by frame time while the spawned dwarves are still
    /// present.
    /// </summary>
    private float m_dwarfsBallTimeToAttack;
    private float m_noDwarfsBallAnimationRemainingTime;

    #endregion

    #region Kissing

    public GameObject m_besoProp;

    #endregion

    #region Prop

    public GameObject m_enanoProp;
    public GameObject m_perfumeProp;

    #endregion

    /// <summary>
    /// Order Generador.
    /// </summary>
    private List<PrincipePerfumeState> m_newStatesLottery;
    /// <summary>
    /// Index of the next lottery entry to play. It is reset to zero whenever the lottery is
    /// rebuilt.
    /// </summary>
    private int m_currentStateIndex;
    /// <summary>
    /// The margins sit m_marginDistance to each side of the spawn point on x. With a spawn x of 0
    /// and the default 5, they are at -5 and 5.
    /// </summary>
    private Vector3 m_marginLeftPosition;
    private Vector3 m_marginRightPosition;

    /// <summary>
    /// base.Start runs first so the Enemy setup is done before this class adds its own setup.
    /// </summary>
    public override void Start()
    {
        base.Start();
        m_firstMachineGunAttack = true;

        m_bornPosition = transform.position;
        m_marginLeftPosition = m_bornPosition;
        m_marginLeftPosition -= (Vector3.right * m_marginDistance);
        m_marginRightPosition = m_bornPosition;
        m_marginRightPosition += (Vector3.right * m_marginDistance);

        // The lottery must exist before Intro ends, because the idle state that follows draws from
        // it.
        GenerateNewStates();
        StartCoroutine(Intro());
    }
    
    /// <summary>
    /// Assumes every entry in m_colliders carries a PrincipePerfumeVOlumeCOllision. Each volume
    /// then registers its own energy on the boss panel.
    /// </summary>
    public void AddEnergyToBar()
    {
        for (int i = 0; i < m_colliders.Length; i++)
        {
            PrincipePerfumeVOlumeCOllision collision = m_colliders[i].GetComponent<PrincipePerfumeVOlumeCOllision>();
            collision.AddEnergyToBar();
        }
    }

    /// <summary>
    /// Builds 7 entries (3 running, 2 kissing, 2 machine gun), plus 1 ball walk once the ball
    /// attack is enabled, so running has a 3 in 7 or 3 in 8 share of each round.
    /// </summary>
    void GenerateNewStates()
    {
        m_newStatesLottery = new List<PrincipePerfumeState>();

        m_newStatesLottery.Add(PrincipePerfumeState.ST_RUNNING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_RUNNING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_RUNNING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_KISSING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_KISSING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_WALKING);
        m_newStatesLottery.Add(PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_WALKING);

        if (m_canAttackWithDwarfsBall)
            m_newStatesLottery.Add(PrincipePerfumeState.ST_DWARFS_BALL_WALKING);

        // Ordering by a random key shuffles the list. OrderBy computes each element's key once, so
        // the sort stays consistent.
        m_newStatesLottery = m_newStatesLottery.OrderBy(x => UnityEngine.Random.value).ToList();
        m_currentStateIndex = 0;
    }

    /// <summary>
    /// With 7 entries, drawing index 6 moves the index to 7, which equals Count, so the lottery is
    /// reshuffled and the next draw starts again at 0.
    /// </summary>
    private void SelectNewAvailableState()
    {
        PrincipePerfumeState nextState = m_newStatesLottery[m_currentStateIndex];
        m_currentStateIndex++;
        if (m_newStatesLottery.Count == m_currentStateIndex) GenerateNewStates();
        SetState(nextState);
    }

    /// <summary>
    /// Earlier state coroutines are not stopped here. Each state coroutine calls this as its last
    /// step, so only one state coroutine runs at a time.
    /// </summary>
    void SetState(PrincipePerfumeState newState)
    {
        m_currentPrincipeState = newState;

        Debug.Log("<color=#C8C8FF>" + name + " pasa al estado: </color>" + newState);

        switch (newState)
        {
            case PrincipePerfumeState.ST_IDLE:
                StartCoroutine(UpdateIdle());
                break;
            case PrincipePerfumeState.ST_RUNNING:
                StartCoroutine(UpdateRunning());
                break;
            case PrincipePerfumeState.ST_KISSING:
                StartCoroutine(UpdateKissing());
                break;
            case PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_WALKING:
                StartCoroutine(UpdateDwarfsMachineGunWalking());
                break;
            case PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_ATTACKING:
                StartCoroutine(UpdateDwarfsMachineGunAttacking());
                break;
            case PrincipePerfumeState.ST_DWARFS_BALL_WALKING:
                StartCoroutine(UpdateDwarfsBallWalking());
                break;
            case PrincipePerfumeState.ST_DWARFS_BALL_APPEARING:
                StartCoroutine(UpdateDwarfsBallAppearing());
                break;
            case PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_STARTING:
                StartCoroutine(UpdateDwarfsMachineGunStarting());
                break;
            case PrincipePerfumeState.die:
                StartCoroutine(DieState());
                break;
            default:
                throw new ArgumentOutOfRangeException("newState", newState, null);
        }
    }

    /// <summary>
    /// Keeps the current x and y and sets the look target's z to 0, so the boss turns along the z
    /// axis toward the z = 0 plane.
    /// </summary>
    private void LookAtFront()
    {
        Vector3 lookAtPosition = transform.position;
        lookAtPosition.z = 0.0f;
        transform.LookAt(lookAtPosition);
    }

    /// <summary>
    /// Moves straight toward the target at 5 units per second and stays frozen while the game is
    /// paused. It finishes once m_transform is within 0.1 units of the target.
    /// </summary>
    IEnumerator GoToPosition(Vector3 target)
    {
        bool isOnPosition = false;

        while (!isOnPosition)
        {
            while (m_isPause.Value) yield return null;

            // At 60 frames per second each step is 5/60, about 0.083 units, which is small enough
            // to land inside the 0.1 stop distance.
            transform.position = Vector3.MoveTowards(transform.position, target, 5.0f * Time.deltaTime);

            if (Vector3.Distance(m_transform.position, target) < 0.1)
                isOnPosition = true;

            yield return null;
        }
    }

    IEnumerator Intro()
    {
        LookAtFront();
        // The particles are parented to the boss so they follow it until OnDie detaches them.
        m_currentPerfumeParticles = Instantiate(m_perfumeParticles, transform.position + (Vector3.up * 1.65f), Quaternion.identity);
        m_currentPerfumeParticles.transform.SetParent(transform);
        yield return WaitForSecondsWithPause(4.83f);
        SetState(PrincipePerfumeState.ST_IDLE);
    }

    /// <summary>
    /// The boss is immune for the whole wait and shows the perfume prop while it is immune.
    /// </summary>
    IEnumerator UpdateIdle()
    {
        LookAtFront();
        m_perfumeProp.SetActive(true);
        m_remainingIdleTime = m_timeBeforeStartToAttack;
        m_isInmune = true;
        yield return WaitForSecondsWithPause(m_remainingIdleTime);
        m_isInmune = false;
        m_perfumeProp.SetActive(false);
        SelectNewAvailableState();
    }

    /// <summary>
    /// Runs toward the farther margin, capped at m_runningDistance. With margins at -5 and 5 and
    /// the boss at x = 2, the left distance is 7 and the right is 3, so it moves left by min(3.5,
    /// 7) = 3.5 to x = -1.5.
    /// </summary>
    IEnumerator UpdateRunning()
    {
        Vector3 currentPosition = transform.position;
        float distanceLeft = Vector3.Distance(currentPosition, m_marginLeftPosition);
        float distanceRight = Vector3.Distance(currentPosition, m_marginRightPosition);
        m_animator.SetBool("IsParado", false);

        if (distanceLeft > distanceRight)
        {
            float distance = Mathf.Min(m_runningDistance, distanceLeft);
            Vector3 targetPosition = currentPosition;
            targetPosition.x -= distance;
            m_animator.SetInteger("WalkDirection", 0);
            yield return StartCoroutine(GoToPosition(targetPosition));
        }
        else
        {
            float distance = Mathf.Min(m_runningDistance, distanceRight);
            Vector3 targetPosition = currentPosition;
            targetPosition.x += distance;
            m_animator.SetInteger("WalkDirection", 2);
            yield return StartCoroutine(GoToPosition(targetPosition));
        }

        m_animator.SetBool("IsParado", true);
        SelectNewAvailableState();
    }

    /// <summary>
    /// After a 2/3-second wind-up, throws three kisses that land 2.9 units apart around the player
    /// at a fixed height. The remaining wait makes the whole state last 2.33 seconds.
    /// </summary>
    IEnumerator UpdateKissing()
    {
        LookAtFront();
        float tiempoLanzamiento = 0.66666667f;
        m_animator.SetTrigger("Beso");
        m_besoProp.SetActive(true);
        yield return WaitForSecondsWithPause(tiempoLanzamiento);

        Vector3 target = GetTargetPlayerPosition(true);
        target.y = -0.95f;
        target.x -= 2.9f;

        for (int i = 0; i < 3; i++)
        {
            // Each kiss is cloned from the prop while the prop is active, so the clones start
            // active. The prop itself is then hidden.
            EnemyProyectile proyectil = Instantiate(m_besoProp, m_besoProp.transform.position, Quaternion.identity).GetComponent<EnemyProyectile>();
            proyectil.StartParabolicLaunch(35, 1.25f, target, 0, "x", true, m_projectilesManager);
            target.x += 2.9f;
        }

        m_besoProp.SetActive(false);
        yield return WaitForSecondsWithPause(2.33f - tiempoLanzamiento);
        SelectNewAvailableState();
    }

    /// <summary>
    /// Walks back to the spawn point, facing left when the boss is to the right of it and right
    /// otherwise, and then starts the machine-gun attack.
    /// </summary>
    IEnumerator UpdateDwarfsMachineGunWalking()
    {
        Vector3 nextWalkingPosition = m_bornPosition;
        float x = UnityEngine.Random.Range(m_marginLeftPosition.x, m_marginRightPosition.x);
        m_animator.SetBool("IsParado", false);

        if (m_bornPosition.x < transform.position.x)
        {
            Debug.Log("Lo pongo a mirar a la izquierda");
            m_animator.SetInteger("WalkDirection", 0);
        }
        else
        {
            Debug.Log("Lo pongo a mirar a la derecha");
            m_animator.SetInteger("WalkDirection", 2);
        }

        yield return StartCoroutine(GoToPosition(nextWalkingPosition)); 
        m_animator.SetBool("IsParado", true);
        LookAtFront();
        SetState(PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_STARTING);
    }

    IEnumerator UpdateDwarfsMachineGunStarting()
    {
        // The integer Random.Range excludes its upper bound, so each attack sends 4 to 8 dwarves.
        m_machineGunRemainingShots = UnityEngine.Random.Range(4, 9);
        m_machineGunRemainingTimeToAppearDwarf = 0.2f;

        if (m_firstMachineGunAttack)
        {
            m_firstMachineGunAttack = false;
            EventManager.Instance.SearchForEvent(m_firstTimeDwarfsMachineEventName);
        }
        else
        {
            EventManager.Instance.SearchForEvent(m_dwarfsMachineStartEventName);
        }

        m_animator.SetTrigger("Torbellino");
        m_animator.SetInteger("WalkDirection", -1);
        m_animator.SetBool("IsParado", false);
        // Waiting one frame lets the animator take the Torbellino trigger before the attack loop
        // starts.
        yield return null;
        SetState(PrincipePerfumeState.ST_DWARFS_MACHINE_GUN_ATTACKING);
    }

    /// <summary>
    /// indexEnano flips before it is used, so the first dwarf comes from index 0, the second from
    /// index 1, and so on.
    /// </summary>
    IEnumerator UpdateDwarfsMachineGunAttacking()
    {
        int indexEnano = 1;
        while (m_machineGunRemainingShots > 0)
        {
            yield return WaitForSecondsWithPause(0.5f);

            if (indexEnano == 0) indexEnano = 1; else indexEnano = 0;

            GameObject enano = Instantiate(m_dwarvesForDwarfsMachineGun[indexEnano].m_dwarve, m_dwarvesForDwarfsMachineGun[indexEnano].m_position, Quaternion.identity);
            StartCoroutine(MachineGunEnanoMovement(enano));
            m_machineGunRemainingShots--;
            yield return null;
        }

        yield return WaitForSecondsWithPause(0.5f);

        m_animator.SetBool("IsParado", true);
        // Rebuilding here throws away any lottery entries left over from the current round.
        GenerateNewStates();
        SelectNewAvailableState();
    }

    /// <summary>
    /// Moves a dwarf along x to a point one unit beside the boss on the dwarf's side, then swaps it
    /// for a pooled projectile aimed at the player.
    /// </summary>
    IEnumerator MachineGunEnanoMovement(GameObject enano)
    {
        Vector3 targetPosition = transform.position;

        float direccion;
        if (enano.transform.position.x < transform.position.x)
        {
            targetPosition.x--;
            direccion = 1;
        }
        else
        {
            targetPosition.x++;
            direccion = -1;
        }

        float distancia = Mathf.Abs(Mathf.Max(enano.transform.position.x, targetPosition.x) - Mathf.Min(enano.transform.position.x, targetPosition.x));
        // The speed is twice the starting gap, so any dwarf covers the distance in about half a
        // second. A dwarf at x = -6 with the boss at 0 aims for -1, so the gap is 5 and the speed
        // is +10.
        float speed = 2 * distancia * direccion;

        // The new x is computed before the frame wait and applied after it. The loop stops once
        // the dwarf is within 0.3 units of the target.
        while (distancia > 0.3f)
        {
            float newX = enano.transform.position.x;
            newX += speed * Time.deltaTime;

            distancia = Mathf.Abs(Mathf.Max(newX, targetPosition.x) - Mathf.Min(newX, targetPosition.x));
            yield return new WaitForEndOfFrame();

            enano.transform.position = new Vector3(newX,
                                                    enano.transform.position.y,
                                                    enano.transform.position.z);
        }

        // The projectile takes the dwarf's final position before the dwarf is destroyed.
        GameObject enanoProjectile = ObjectPoolingManager.Instance.GetObject(m_enanoProp);
        enanoProjectile.transform.position = enano.transform.position;
        Destroy(enano);

        EnemyProyectile enanoProyectile = enanoProjectile.GetComponent<EnemyProyectile>();
        enanoProyectile.StartParabolicLaunch(20, 1.8f, GetTargetPlayerPosition(true), 600, "z", true, m_projectilesManager);
    }

    /// <summary>
    /// Walks back to the spawn point, choosing its facing the same way the machine-gun walk does,
    /// before the dwarf-ball attack.
    /// </summary>
    IEnumerator UpdateDwarfsBallWalking()
    {
        m_animator.SetBool("IsParado", false);

        if (m_bornPosition.x < transform.position.x)
        {
            m_animator.SetInteger("WalkDirection", 0);
        }
        else
        {
            m_animator.SetInteger("WalkDirection", 2);
        }

        yield return StartCoroutine(GoToPosition(m_bornPosition));
        m_animator.SetBool("IsParado", true);
        LookAtFront();
        SetState(PrincipePerfumeState.ST_DWARFS_BALL_APPEARING);
    }

    /// <summary>
    /// The boss stays immune for the whole attack. If every spawned dwarf leaves the list within
    /// 2.4 seconds, the boss plays SinEnanos and skips the throw. Otherwise the dwarves still
    /// present are released and the ball is thrown at the player.
    /// </summary>
    IEnumerator UpdateDwarfsBallAppearing()
    {
        m_isInmune = true;
        EventManager.Instance.SearchForEvent(m_dwarfsBallStartEventName);

        m_animator.SetTrigger("BolaEnanos");
        m_shootableDwarves = new List<GameObject>();

        for (int i = 0; i < m_dwarvesForDwarfsBall.Count; i++)
        {
            GameObject dwarve = Instantiate(m_dwarvesForDwarfsBall[i].m_dwarve, m_dwarvesForDwarfsBall[i].m_position, Quaternion.identity);
            m_shootableDwarves.Add(dwarve);
            dwarve.GetComponent<EnanoBolaListener>().RegisterInDwarfList(this);
        }

        m_dwarfsBallTimeToAttack = 2.4f;

        // This countdown uses frame time directly, so it keeps running while the game is paused.
        while(m_dwarfsBallTimeToAttack > 0 &&
              m_shootableDwarves.Count > 0)
        {
            m_dwarfsBallTimeToAttack -= Time.deltaTime;
            yield return null;
        }

        if (m_shootableDwarves.Count <= 0)
        {
            m_animator.SetTrigger("SinEnanos");
            yield return WaitForSecondsWithPause(4.16f);
            m_isInmune = false;
            SelectNewAvailableState();
            yield break;
        }
        else
        {
            // A destroyed dwarf left in the list compares equal to null in Unity, so it is skipped
            // here.
            for (int i = 0; i < m_shootableDwarves.Count; i++)
                if(m_shootableDwarves[i] != null)
                    m_shootableDwarves[i].GetComponent<EnanoBolaListener>().UnregisterOfDwarfListByPrincipeAttack();
        }

        if (m_particulasCogiendoProyectil != null)
        {
            GameObject particulasCogiendoProyectil = ObjectPoolingManager.Instance.GetObject(m_particulasCogiendoProyectil);
            particulasCogiendoProyectil.transform.position = transform.position;
            particulasCogiendoProyectil.transform.rotation = Quaternion.identity;
        }

        yield return WaitForSecondsWithPause(1.16f);

        m_bolaEnanosProp.SetActive(true);
        yield return WaitForSecondsWithPause(0.33f);

        GameObject bola = Instantiate(m_bolaEnanosProp, m_bolaEnanosProp.transform.position, m_bolaEnanosProp.transform.rotation);
        bola.GetComponent<EnemyProyectile>().StartParabolicLaunch(25, 2.0f, GetTargetPlayerPosition(true), 800, "x", true, m_projectilesManager);
        m_bolaEnanosProp.SetActive(false);
        yield return WaitForSecondsWithPause(1.1f);
        // Requires the main camera to have a parent that carries a CameraOrientation.
        Camera.main.transform.parent.GetComponent<CameraOrientation>().CheckEvent(m_defaultCamera);
        m_isInmune = false;
        SelectNewAvailableState();
    }

    IEnumerator DieState()
    {
        m_animator.SetTrigger("Morir");
        // Adds the same score twice, once with second argument 0 and once with 1.
        ScoreManager.Instance.AddScoreWithoutMultiplier(20000, 0);
        ScoreManager.Instance.AddScoreWithoutMultiplier(20000, 1);
        yield return WaitForSecondsWithPause(2.5f);
        EventManager.Instance.EndLevel();
    }

    /// <summary>
    /// StopAllCoroutines also ends any dwarf-movement coroutines still running. The perfume
    /// particles are detached first so that they stay in the scene after the boss stops.
    /// </summary>
    public void OnDie()
    {
        m_isDead = true;
        StopAllCoroutines();
        m_currentPerfumeParticles.transform.SetParent(null);
        ParticleSystemInstance currentParticle = m_currentPerfumeParticles.GetComponent<ParticleSystemInstance>();
        SetState(PrincipePerfumeState.die);
    }
}
