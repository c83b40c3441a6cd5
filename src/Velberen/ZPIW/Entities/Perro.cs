/*
 * Runs the Perro boss as a coroutine state machine: each state's coroutine either starts the next
 * state directly or calls SelectNewAvailableState to draw one. The first two choices are fixed to
 * idle and then a charge. Later ones are weighted random among idle, charge and a digging sweep
 * that throws rocks. A charge always runs PreparingCharge, Charging and ReturningCharge in that
 * order before the next draw, and most loops freeze while m_isPause is set. DiePerro stops the
 * machine, holds the model still briefly, then replaces it with a spawned Mono.
 */
using DG.Tweening;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;
using Rewired;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Data;
using PelvaNix;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    public class Perro : Enemy
    {
        [Title("Perro Data:", horizontalLine: true)]
        public LayerMask m_meleeLayerMask;

        public float m_velocidad = 15f;
        public Vector3 m_posicionIzquierdaInicioEstampida;
        public Vector3 m_posicionDerechaInicioEstampida;
        public Vector3 m_posicionIzquierdaVueltaDespuesEstampida;
        public Vector3 m_posicionDerechaVueltaDespuesEstampida;
        public Vector3 m_posicionDeDecision;
        public float m_radioDanyoEstampida;
        public float m_disparosPorSegundoEnEscarbar = 4f;
        public float m_escarbarVelocidadDeObjetivoMovil = 2.5f;
        public float m_distanciaArremeter = 10f;
        public float m_distanciaRecorridoArremeter = 5f;
        public float m_tiempoDeEsperaDespuesArremeter = 0.5f;
        public GameObject m_mono;
        public GameObject m_particulasAlMutar;
        public GameObject m_particulasAlCargar;
        public GameObject m_particulasPegadasAlModeloAlCargar;
        public GameObject m_particulasAlAlcanzarAlJugador;
        public AudioData m_sonidoAlCargar;
        public Transform m_morroDelPerro;

        public GameObject m_roca;
        public Transform m_originRoca;

        /// <summary>
        /// Holds the state last drawn by SelectNewAvailableState. Charging and ReturningCharge are
        /// started directly, so this stays PreparingCharge for the whole charge.
        /// </summary>
        private PerroState m_currentStatePerro;
        private PerroState m_previousState;
        /// <summary>
        /// Trail particles attached to the model during a charge jump. It is null when none are
        /// active, and GoToPosition sets it back to null on arrival.
        /// </summary>
        private GameObject m_currentChargeParticles;
        private bool m_enableRun;
        private bool m_charged;
        
        private float m_remainingTimeToAttack;
        private float m_targetThreshold;
        private List<PerroState> m_posiblesEstados;
        private int m_stateStep;
        private int m_repeatedStateCount;
        private float m_remainingTimeToChangeTarget;
        private Vector3 m_movingShootTarget;
        private Vector3 m_movingShootTargetDirection;
        private int m_returningFromChargeTargetID;

        public enum PerroState { IdleState, Charging, ReturningCharge, PreparingCharge, DiggingAndShooting }

        private void OnEnable()
        {
            // m_posiblesEstados is created here, so SelectNewAvailableState must not run before
            // this method.
            base.OnEnable();
            UIBossesEnergyController.Instance.ShowScreen("PerroEnergyPanel");
            m_rotationSpeed = 800;
            m_stateStep = 0;
            m_repeatedStateCount = 0;
            m_posiblesEstados = new List<PerroState>();
            SelectNewAvailableState();
        }

        void SelectNewAvailableState()
        {
    
            m_posiblesEstados.Clear();

            Debug.Log("voy a elegir le siguiente estado-----------------------------------------------------------");

            // m_stateStep counts only the first two draws and stays at 2 after that. Steps 0 and 1
            // return early without touching m_currentStatePerro or m_previousState.
            switch (m_stateStep)
            {
                case 0:
                    Debug.Log("primera vez que eligo estado: idle");
                    m_stateStep++;
                    SetState(PerroState.IdleState);
                    return;
                case 1:
                    Debug.Log("segunda vez que eligo estado: preparingcharge");
                    m_stateStep++;
                    SetState(PerroState.PreparingCharge);
                    return;
                case 2:
                    bool generateEscarbar = false;
                    // Digging is left out only when the last two draws were both digging, so it
                    // never runs three times in a row.
                    if (m_currentStatePerro == PerroState.DiggingAndShooting && m_previousState == PerroState.DiggingAndShooting)
                    {
                        generateEscarbar = false;
                    }
                    else generateEscarbar = true;

                    if (generateEscarbar)
                    {
                        m_posiblesEstados.Add(PerroState.DiggingAndShooting);
                        m_posiblesEstados.Add(PerroState.DiggingAndShooting);
                        m_posiblesEstados.Add(PerroState.DiggingAndShooting);
                        m_posiblesEstados.Add(PerroState.DiggingAndShooting);
                        m_posiblesEstados.Add(PerroState.DiggingAndShooting);
                    }
                    break;
            }

            if ( m_currentStatePerro == m_previousState)
            {
                m_repeatedStateCount++;
            }
            else
            {
                m_repeatedStateCount = 0;
            }

            // Pool weights: with digging allowed, the list holds 5 digging, 1 idle and 4 charge
            // entries, giving 50%, 10% and 40%. Without digging, 1 idle and 4 charge entries give
            // 20% and 80%.
            m_posiblesEstados.Add(PerroState.IdleState);
            m_posiblesEstados.Add(PerroState.PreparingCharge);
            m_posiblesEstados.Add(PerroState.PreparingCharge);
            m_posiblesEstados.Add(PerroState.PreparingCharge);
            m_posiblesEstados.Add(PerroState.PreparingCharge);

            int index = Random.Range(0, m_posiblesEstados.Count);
            // Previous is shifted before current is overwritten, so the next draw can see the last
            // two states.
            m_previousState = m_currentStatePerro;
            m_currentStatePerro = m_posiblesEstados[index];
            SetState(m_currentStatePerro);
        }

        void SetState(PerroState nextState)
        {
            switch (nextState)
            {
                case PerroState.IdleState:
                    m_mirarEnDireccion = false;
                    m_mirarAlJugador = true;
                    m_enableRun = false;
                    // Idle waits three seconds of unpaused time while facing the player.
                    m_remainingTimeToAttack = 3f;

                    m_animator.SetTrigger("Parar");
                    StartCoroutine(IdleState());
                    break;
                case PerroState.DiggingAndShooting:
                    m_enableRun = false;
                    m_mirarEnDireccion = false;
                    // With the default of 4 shots per second, a rock is thrown every 0.25 s.
                    m_remainingTimeToAttack = 1f / m_disparosPorSegundoEnEscarbar;
                    m_targetThreshold = 0.5f;
                    
                    float targetPositionX;
                    int x = Random.Range(0, 2);

                    Vector3 targetPlayerPosition = m_mainPlayerTransform.position;

                    PlayerHealthManager healthMngr = m_mainPlayerTransform.GetComponent<PlayerHealthManager>();

                    // With a second player, the aim comes from GetTargetPlayerPosition.
                    // Vulnerability is read from the main player's health manager unless that
                    // player is dead, in which case the secondary player's is used.
                    if (m_secondaryPlayerTransform != null)
                    {
                        targetPlayerPosition = GetTargetPlayerPosition(false);
                        if (healthMngr.IsDead)
                        {
                            healthMngr = m_secondaryPlayerTransform.GetComponent<PlayerHealthManager>();
                        }
                    }

                    // Against a vulnerable player, the sweep starts 4 units to one side and moves
                    // across them. Otherwise it starts at an arena edge, -9.2 or 9.2, and moves
                    // inward.
                    if (healthMngr.m_vulnerable)
                    {
                        if (x == 0)
                        {
                            targetPositionX = targetPlayerPosition.x + 4;
                            m_movingShootTargetDirection = Vector3.left * m_escarbarVelocidadDeObjetivoMovil;
                        }
                        else
                        {
                            targetPositionX = targetPlayerPosition.x - 4;
                            m_movingShootTargetDirection = Vector3.right * m_escarbarVelocidadDeObjetivoMovil;
                        }
                    }
                    else
                    {
                        if (x == 0)
                        {
                            targetPositionX = -9.2f;
                            m_movingShootTargetDirection = Vector3.right * m_escarbarVelocidadDeObjetivoMovil;
                        }
                        else
                        {
                            targetPositionX = 9.2f;
                            m_movingShootTargetDirection = Vector3.left * m_escarbarVelocidadDeObjetivoMovil;
                        }
                    }
                       
                    // The sweep runs along y -0.5 at depth zero, whatever the player's height.
                    m_movingShootTarget = new Vector3(targetPositionX, -0.5f, 0);
                    transform.LookAt(transform.position + (m_movingShootTarget - transform.position));

                    // The dig animation is triggered only when entering from another state, so a
                    // repeated dig carries on with the running animation.
                    if (m_previousState != PerroState.DiggingAndShooting)
                    {
                        m_animator.SetTrigger("Escarbar");
                    }
                    StartCoroutine(DiggingAndShooting());
                    break;
                case PerroState.PreparingCharge:
                    // Clears any Parar trigger an idle state left pending, so it cannot fire
                    // during the charge.
                    m_animator.ResetTrigger("Parar");
                    m_charged = false;
                    m_enableRun = false;
                    m_mirarEnDireccion = false;
                    m_mirarAlJugador = false;
                    m_targetThreshold = 4f;

                    Vector3 targetPosition = new Vector3();

                    int y = Random.Range(0, 2);
                    if (y == 0)
                    {
                        targetPosition = m_posicionDerechaInicioEstampida;
                    }
                    else
                    {
                        targetPosition = m_posicionIzquierdaInicioEstampida;
                    }

                    StartCoroutine(PreparingCharge(targetPosition));
                    break;
                case PerroState.Charging:
                    m_enableRun = true;
                    m_mirarEnDireccion = true;
                    m_mirarAlJugador = false;
                    m_targetThreshold = 4f;
                
                    Vector3 targetPlayerPosition1 = m_mainPlayerTransform.position;

                    PlayerHealthManager healthMngr1 = m_mainPlayerTransform.GetComponent<PlayerHealthManager>();

                    if (m_secondaryPlayerTransform != null)
                    {
                        targetPlayerPosition1 = GetTargetPlayerPosition(false);
                        if (healthMngr1.IsDead)
                        {
                            healthMngr1 = m_secondaryPlayerTransform.GetComponent<PlayerHealthManager>();
                        }
                    }

                    // A charge at an invulnerable player aims at the origin instead.
                    if (!healthMngr1.GetComponent<PlayerHealthManager>().m_vulnerable)
                    {
                        targetPlayerPosition1 = new Vector3(0f, 0f, 0f);
                    }
                        
                        m_animator.SetTrigger("Correr");
                    StartCoroutine(Charging(targetPlayerPosition1));
                    break;
                case PerroState.ReturningCharge:
                    m_mirarEnDireccion = true;
                    m_targetThreshold = 0.5f;
                    m_returningFromChargeTargetID = 0;

                    m_animator.SetTrigger("Correr");

                    // The return path is picked by side: at negative x it goes to the Derecha
                    // return point, otherwise to the Izquierda one.
                    if (transform.position.x < 0f)
                    {
                        StartCoroutine(ReturningFromCharge(m_posicionDerechaVueltaDespuesEstampida));
                    }
                    else
                    {
                        StartCoroutine(ReturningFromCharge(m_posicionIzquierdaVueltaDespuesEstampida));
                    }
                    break;
            }
        }

        IEnumerator IdleState()
        {
            // Only unpaused frames subtract delta time, so pausing lengthens the idle.
            while (m_remainingTimeToAttack > 0)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }
                m_remainingTimeToAttack -= Time.deltaTime;
                yield return null;
            }
            SelectNewAvailableState();
        }

        IEnumerator DiggingAndShooting()
        {
            bool isDone = false;
            bool passState = false;
            m_mirarAlJugador = false;
            m_mirarEnDireccion = false;

            while (!isDone)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                // Example: with the player at x 0 and x drawn as 0, the target starts at 4 and
                // moves left at 2.5 units per second. It passes -8.2 after 12.2 units, about 4.9
                // s, which is roughly 19 rocks.
                m_movingShootTarget += m_movingShootTargetDirection * Time.deltaTime;
                // The end check follows the sweep direction, so the target always reaches the far
                // limit of 8.2 before the state ends.
                if (m_movingShootTargetDirection.x > 0 )
                {
                    if (m_movingShootTarget.x > 8.2f)
                    {
                        isDone = true;
                        SelectNewAvailableState();
                        break;
                    }
                }
                else
                {
                    if (m_movingShootTarget.x < -8.2f)
                    {
                        isDone = true;
                        SelectNewAvailableState();
                        break;
                    }
                }


                // Points the model's forward axis away from the target, so its back faces where
                // the rocks land.
                transform.rotation = Quaternion.LookRotation(transform.position - m_movingShootTarget);

                m_remainingTimeToAttack -= Time.deltaTime;
                // After a throw, the timer is reset to a full interval rather than carrying over
                // the overshoot.
                if (m_remainingTimeToAttack < 0f)
                {
                    ThrowRock(m_movingShootTarget);
                    m_remainingTimeToAttack = 1f / m_disparosPorSegundoEnEscarbar;
                }

                yield return null;
            }
        }

        IEnumerator PreparingCharge(Vector3 posicionInicioEstampida)
        {
            Debug.Log("empiezo estado de preparar carga, voy al punto " + posicionInicioEstampida);
            m_animator.SetTrigger("Andar");
            m_mirarAlJugador = false;
            m_mirarEnDireccion = true;
            // Waiting on the nested coroutine makes sure the walk has finished before Charging
            // starts.
            yield return StartCoroutine(GoToPosition(posicionInicioEstampida));
            SetState(PerroState.Charging);
        }

        IEnumerator Charging(Vector3 target)
        {
            bool isOnTargetPosition = false;

            Debug.Log("empiezo estado de cargar, el punto de carga es: " + target);
            // The run and jump finish before the post-charge pause begins.
            yield return StartCoroutine(ChargeToPlayer(target));
            // The public field itself is the countdown, so it is set back to 0.5 afterwards for
            // the next charge to wait again. The charge sound is paused when the countdown reaches
            // zero.
            while(m_tiempoDeEsperaDespuesArremeter > 0f)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                m_tiempoDeEsperaDespuesArremeter -= Time.deltaTime;
                if (m_tiempoDeEsperaDespuesArremeter <= 0f)
                {
                    AudioManager.Instance.Pause(this, m_sonidoAlCargar);
                }
                yield return null;
            }

            m_tiempoDeEsperaDespuesArremeter = 0.5f;
            SetState(PerroState.ReturningCharge);
        }

        IEnumerator ChargeToPlayer(Vector3 target)
        {

            Debug.Log("empiezo el salto de la carga");
            bool isInPosition = false;
            float distance = 100f;
            while (!isInPosition)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                // Runs at 17 units per second and measures distance in x and y only, so depth does
                // not delay the jump.
                transform.position = Vector3.MoveTowards(transform.position, target, 17f * Time.deltaTime);
                distance = MathUtils.DistanceXY(transform.position, target);
                // Example: with m_distanciaArremeter at 10, the jump starts once within 10 units
                // of the target. The landing point is the target pushed 5 units further along the
                // current forward, which carries the dog past the player.
                if (distance <= m_distanciaArremeter)
                {
                    if (m_isPause.Value)
                    {
                        yield return null;
                        continue;
                    }
                    Debug.Log("ya he llegado a la distancia que toca, ahora el salto");
                    m_charged = true;
                    isInPosition = true;
                    Vector3 targetPosition = target;
                    targetPosition += transform.forward * m_distanciaRecorridoArremeter;
                    m_animator.SetTrigger("Saltar");
                    AudioManager.Instance.Play(this, m_sonidoAlCargar, true, null, transform.position);

                    GameObject initialChargeParticles = ObjectPoolingManager.Instance.GetObject(m_particulasAlCargar, true);
                    initialChargeParticles.transform.position = transform.position;
                    initialChargeParticles.transform.localScale = Vector3.one;
                    // Trail particles are attached only if none are active, so repeated jumps
                    // don't stack them.
                    if (m_currentChargeParticles == null)
                    {
                        m_currentChargeParticles = ObjectPoolingManager.Instance.GetObject(m_particulasPegadasAlModeloAlCargar, true);
                        m_currentChargeParticles.transform.SetParent(null);
                        m_currentChargeParticles.transform.position = transform.position;
                        m_currentChargeParticles.transform.localScale = Vector3.one;
                        m_currentChargeParticles.transform.SetParent(transform);
                    }

                    // The collision check runs alongside the jump, so damage can land throughout
                    // the following second.
                    StartCoroutine(CheckPlayerColision());
                    Coroutine goPosition = StartCoroutine(GoToPosition(targetPosition));

                    // Waiting on the jump's move means the loop exits right after landing.
                    yield return goPosition;
                }
                yield return null;
            }          
        }

        /// <summary>
        /// Calls melee damage on every unpaused frame until one second of unpaused time has passed,
        /// with m_debug set for that span.
        /// </summary>
        IEnumerator CheckPlayerColision()
        {
            float timer = 0;
            m_debug = true;
            while(timer < 1f)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                DoMeleeDamageToPlayer(1.8f, m_meleeLayerMask, null, m_particulasAlAlcanzarAlJugador);
                timer += Time.deltaTime;
                yield return null;
            }
            m_debug = false;
        }

        IEnumerator GoToPosition(Vector3 target)
        {
            Debug.Log("empiezo el estado de ir a posicion " + target);
            bool isInPosition = false;
            while (!isInPosition)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                // Faces the target on every step, so both walks and jumps keep facing their
                // destination.
                transform.position = Vector3.MoveTowards(transform.position, target, 15f * Time.deltaTime);
                transform.LookAt(target);
                // On arrival the charge trail is detached and disabled and the reference cleared,
                // so the next jump attaches a new one. This also runs after plain walks, where the
                // reference is already null.
                if (Vector3.Distance(transform.position, target) < 0.1)
                {
                    if (m_currentChargeParticles != null)
                    {
                        m_currentChargeParticles.transform.SetParent(null);
                        m_currentChargeParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                        m_currentChargeParticles = null;
                    }
                    isInPosition = true;
                }
                else
                {
                    yield return null;
                }
            }
            Debug.Log("he terminado la corutina");
        }

        IEnumerator ReturningFromCharge(Vector3 puntoVuelta)
        { 
            Debug.Log("empiezo estado de vuelta de la carga");
            // The return has two legs: first to the side return point, then to
            // m_posicionDeDecision. Reaching the second ends the charge and draws the next state.
            bool isAtPosition1 = false;
            bool isAtPosition2 = false;

            while (!isAtPosition2)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }

                transform.position = Vector3.MoveTowards(transform.position, puntoVuelta, 15f * Time.deltaTime);
                // The isAtPosition1 guard stops the first leg from retargeting again once the goal
                // has switched.
                if (Vector3.Distance(transform.position, puntoVuelta) < 0.1 && !isAtPosition1)
                {
                    puntoVuelta = m_posicionDeDecision;
                    isAtPosition1 = true;
                }
                if (isAtPosition1 && Vector3.Distance(transform.position, puntoVuelta) < 0.1)
                {
                    isAtPosition2 = true;
                }
                yield return null;
            }

            SelectNewAvailableState();
        }

        IEnumerator Die()
        {
            Vector3 position = transform.position;
            float timer = 0.33f;
            m_animator.SetTrigger("RecibirImpacto");

            // The saved position is restored at the end of every frame for 0.33 s, so nothing
            // moves the model while the impact animation plays. This loop does not check pause.
            while (timer > 0)
            {
                yield return new WaitForEndOfFrame();
                transform.position = position;
                timer -= Time.deltaTime;
            }

            Mutation();
        }

        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            // The yield comes before the decrement, so any positive wait lasts at least one frame.
            // A wait of zero or less skips the loop but still ends with an end-of-frame wait.
            while (time > 0f)
            {
                yield return null;
                if (!m_isPause.Value)
                {
                    time -= Time.deltaTime;
                }
            }
            yield return new WaitForEndOfFrame();
        }
  
        private void Mutation()
        {
            // The spawned Mono is given this enemy's projectile manager, which it passes on when
            // launching skulls.
            GameObject newEnemy = Instantiate(m_mono, transform.position, Quaternion.identity);
            newEnemy.GetComponent<Enemy>().m_projectilesManager = m_projectilesManager;

            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 0);
            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 1);

            EventManager.Instance.SearchForEvent("Faroles");
            // m_particulasAlMutar is optional. When it is set, a pooled effect is detached and
            // placed at the dog's position before this object is destroyed.
            if (m_particulasAlMutar != null)
            {
                GameObject particulasAlMorir = ObjectPoolingManager.Instance.GetObject(m_particulasAlMutar, true);
                particulasAlMorir.transform.SetParent(null);
                particulasAlMorir.transform.position = transform.position;
                particulasAlMorir.transform.localScale = Vector3.one;
            }
            Destroy(gameObject);
        }

        private void ThrowRock(Vector3 target)
        {
            GameObject newProyectile = Instantiate(m_roca, m_originRoca.position, Quaternion.identity);
            newProyectile.GetComponent<EnemyProyectile>().StartParabolicLaunch(35f, 3f, target, 350f, "x", false, m_projectilesManager);
        }

        public void DiePerro()
        {
            // Stopping every coroutine first ends the running state and any nested move or damage
            // check, so no further state is drawn.
            StopAllCoroutines();
            StartCoroutine(Die());
        }

    }
}
