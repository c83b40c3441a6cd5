/*
 * Runs a celebration-phase boss as a coroutine state machine: SetState stops every running
 * coroutine and starts the one mapped to the new state, and the state coroutines hand control on
 * by calling SetState or SelectNewAvailableState. After an immune intro the prince idles, blows a
 * kiss, then walks to each spawned dwarf and kicks it at the player until the shared
 * m_shootablesDwarfs list is empty. Next he climbs a balcony, throws dwarves from it, climbs down
 * and makes a weighted random pick of his next state. DieCelebracion interrupts any state and
 * plays a ground or balcony death depending on m_inBalcony. He then runs back to m_bornPosition,
 * kills the remaining dwarves, sets off an explosion, activates m_principeEnfadado and destroys
 * himself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velberen.ZPIW.UI;
using _ZombiePanicInWonderland.Scripts.Entities.Enemies;
using _ZombiePanicInWonderland.Scripts.Entities.Enemies.Bosses;
using PelvaNix;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class PrincipeCelebracion : Enemy
    {
        /// <summary>
        /// Spawn entry: the prefab and world position that CreateShootableDwarfs instantiates for
        /// each dwarf, in list order.
        /// </summary>
        [System.Serializable]
        public class EnanoAlNacerInfo
        {
            public GameObject m_prefab;
            public Vector3 m_position;
        }

        /// <summary>
        /// SetState maps every value except ST_UNDEFINED to one coroutine; ST_UNDEFINED has no
        /// case, so setting it would stop all coroutines and start none.
        /// </summary>
        private enum PrincipeCelebracionState
        {
            ST_IDLE,
            ST_KISSING,
            ST_WALKING,
            ST_WAITING_FOR_DWARVES_TO_FALL,
            ST_SELECTING_DWARF_TO_SHOOT,
            ST_SHOOTING_DWARF,
            ST_WALKING_TO_BALCONY,
            ST_GOING_UP_TO_BALCONY,
            ST_GOING_DOWN_FROM_BALCONY,
            ST_PREPARING_ATTACK_FROM_BALCONY,
            ST_SHOOTING_FROM_BALCONY,
            ST_GOING_TO_CHANGE_NEXT_BEHAVIOR,
            ST_RUNNING_TO_BORN_POSITION,
            ST_CHANGING_TO_NEXT_BEHAVIOR,
            ST_UNDEFINED
        }

        /// <summary>
        /// Cast to int for the animator's WalkDirection parameter, so the order gives Izquierda 0,
        /// Recto 1 and Derecha 2; GetWalkDirection returns only 0 or 2.
        /// </summary>
        private enum WalkDirection
        {
            Izquierda,
            Recto,
            Derecha
        }

        public string m_eventoCambioEstado = "Celebracion_A_Enfadado";

        /// <summary>
        /// Throws per balcony visit, copied into m_remaininBalconyAttacks each time a climb
        /// finishes.
        /// </summary>
        public int m_balconNumeroAtaques = 3;

        /// <summary>
        /// X walked to before the left climb (m_balconySide true); m_balconDerechaPosicionx is used
        /// when m_balconySide is false.
        /// </summary>
        public float m_balconIzquierdaPosicionx = 0.2f;

        public float m_balconDerechaPosicionx = -0.2f;

        /// <summary>
        /// Event names passed to EventManager.SearchForEvent for climbing, descending and dying;
        /// m_balconySide chooses the left or right set.
        /// </summary>
        public string m_balconIzquierdaEventoSubir = "Celebracion_Subir_Balcon_Izquierda";

        public string m_balconIzquierdaEventoBajar = "Celebracion_Bajar_Balcon_Izquierda";

        public string m_balconIzquierdaEventoMorir = "Celebracion_Morir_Balcon_Izquierda";


        public string m_balconDerechaEventoSubir = "Celebracion_Subir_Balcon_Derecha";

        public string m_balconDerechaEventoBajar = "Celebracion_Bajar_Balcon_Derecha";

        public string m_balconDerechaEventoMorir = "Celebracion_Morir_Balcon_Derecha";

        [Header("DatosPrincipe")]
        public LayerMask m_explosionMask;

        public GameObject m_propBeso;

        public GameObject m_propEnanoManoDerecha;

        public GameObject m_propEnanoManoIzquierda;

        public GameObject m_principeEnfadado;

        public GameObject m_particulasAparecer;

        public AudioData m_sonidoMuerteDesdeBalcon;

        public GameObject m_actorChutable;

        public string m_orientacionCamaraInicial;

        public CameraOrientationEvent m_orientacionCamaraBalconDerecha;

        public CameraOrientationEvent m_orientacionCamaraBalconIzquierda;

        /// <summary>
        /// Read by CreateShootableDwarfs each time the dwarves are respawned.
        /// </summary>
        public List<EnanoAlNacerInfo> m_enanosAlNacer;

        public GlobalGameStats m_globalGameStats;

        [Header("DatosSorteoNuevoEstado")]
        public float m_sorteoParado = 1;

        public float m_sorteoAndar = 2;

        public float m_sorteoBesar = 8;

        public float m_sorteoPatear = 2;

        public float m_sorteoBalcon = 2;

        //El orientador de la camara
        public CameraOrientation m_cameraOrientation;


        /// <summary>
        /// Written only by SetState.
        /// </summary>
        private PrincipeCelebracionState m_currentPrincipeState;
        private PrincipeCelebracionState m_previousPrincipeState;

        private float m_remainingIdleTime = 0.0f;
        private float m_remainingTimeToShotDwarf = 0f;
        private float m_remainingTimeToGoToBornPosition = 0f;
        /// <summary>
        /// Alternates between 0 and 1 after each walk, so GetNextWalkingTargetPosition switches
        /// between right and left.
        /// </summary>
        private int m_walkingID = 0;

        /// <summary>
        /// Captured in Start. Its z fixes the lane for every walk target, and the position is where
        /// the prince runs back before mutating.
        /// </summary>
        private Vector3 m_bornPosition;

        private float m_remainingTimeToFinishBalconyAction = 0.0f;
        /// <summary>
        /// True selects the left (Izquierda) balcony: the x target, the animator flag, the events,
        /// the hand prop and the throw timing.
        /// </summary>
        private bool m_balconySide;
        /// <summary>
        /// True from the start of the climb until the last throw; it decides which death branch
        /// UpdateGoingToChangeNextBehavior plays.
        /// </summary>
        private bool m_inBalcony;
        /// <summary>
        /// Alternation counter: 2 means the next visit picks a random side, 1 means it takes the
        /// side opposite the last one.
        /// </summary>
        private int m_balconyCount;
        /// <summary>
        /// Throws left in the current visit, counted down in UpdatePreparingAttackFromBalcony.
        /// </summary>
        private int m_remaininBalconyAttacks;
        /// <summary>
        /// Live dwarves the prince can kick. CreateShootableDwarfs rebuilds it and OnDwarveDie
        /// prunes it; once it is empty the prince goes to the balcony.
        /// </summary>
        private List<GameObject> m_shootablesDwarfs;
        private GameObject m_selectedDwarf;
        private GameObject m_currentBalconyDwarf;

        private bool m_projectileDestroyed = false;

        /// <summary>
        /// Holds the selected dwarf's name, not an index; it is captured at selection and passed to
        /// OnDwarveDie before the dwarf is destroyed.
        /// </summary>
        private string m_indexSelectedDwarve;

        #region MONOBEHAVIOUR

        public override void Start()
        {
            base.Start();

            // Immune until UpdateIntro finishes its wait.
            m_isInmune = true;

            // IsOnArcade is true for every game mode other than Historia.
            m_animator.SetBool("IsOnArcade", m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia);

            m_bornPosition = transform.position;
            // Starting at 2 makes the side of the first balcony visit random.
            m_balconyCount = 2;

            // The dwarves already exist, so the first waiting state skips the 3.2 s fall wait and
            // goes straight to selection.
            CreateShootableDwarfs();
            StartCoroutine(UpdateIntro());
        }

        #endregion

        #region STATES


        private void SetState(PrincipeCelebracionState newState)
        {
            m_previousPrincipeState = m_currentPrincipeState;

            m_currentPrincipeState = newState;
            // Also stops the caller and any GoToPosition nested in it, so the old state does not
            // resume after its next yield and cannot switch state a second time.
            StopAllCoroutines();

            if (m_debug)
            {
                Debug.Log("<color=#C8C8FF>" + name + " pasa al estado: </color>" + newState);
            }

            switch (newState)
            {
                case PrincipeCelebracionState.ST_IDLE:
                    StartCoroutine(UpdateIdle());
                    break;
                case PrincipeCelebracionState.ST_KISSING:
                    StartCoroutine(UpdateKissing());
                    break;
                case PrincipeCelebracionState.ST_WALKING:
                    StartCoroutine(UpdateWalking());
                    break;
                case PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL:
                    StartCoroutine(UpdateWaitingForDwarvesToFall());
                    break;
                case PrincipeCelebracionState.ST_SELECTING_DWARF_TO_SHOOT:
                    StartCoroutine(UpdateSelectingDwarfToShoot());
                    break;
                case PrincipeCelebracionState.ST_SHOOTING_DWARF:
                    StartCoroutine(UpdateShootingDwarf());
                    break;
                case PrincipeCelebracionState.ST_WALKING_TO_BALCONY:
                    StartCoroutine(UpdateWalkingToBalcony());
                    break;
                case PrincipeCelebracionState.ST_GOING_UP_TO_BALCONY:
                    StartCoroutine(UpdateGoingUpBalcony());
                    break;
                case PrincipeCelebracionState.ST_PREPARING_ATTACK_FROM_BALCONY:
                    StartCoroutine(UpdatePreparingAttackFromBalcony());
                    break;
                case PrincipeCelebracionState.ST_GOING_DOWN_FROM_BALCONY:
                    StartCoroutine(UpdateGoingDownBalcony());
                    break;
                case PrincipeCelebracionState.ST_SHOOTING_FROM_BALCONY:
                    StartCoroutine(UpdateShootingFromBalcony());
                    break;
                case PrincipeCelebracionState.ST_GOING_TO_CHANGE_NEXT_BEHAVIOR:
                    StartCoroutine(UpdateGoingToChangeNextBehavior());
                    break;
                case PrincipeCelebracionState.ST_RUNNING_TO_BORN_POSITION:
                    StartCoroutine(UpdateRunningToBornPosition());
                    break;
                case PrincipeCelebracionState.ST_CHANGING_TO_NEXT_BEHAVIOR:
                    StartCoroutine(UpdateGoingToNextNextBehavior());
                    break;
            }
        }



        #endregion

        #region CORRUTINAS

        IEnumerator UpdateIntro()
        {
            m_principeEnfadado.GetComponent<PrincipeEnfadado>().AddEnergyToBar();

            m_mirarEnDireccion = false;

            // Non-Historia modes skip the spawn particles and wait 2 s; Historia attaches one-shot
            // particles and waits 11 s.
            if (m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia)
            {
                yield return (WaitForSecondsWithPause(2f));
            }
            else
            {
                if (m_particulasAparecer != null)
                {
                    GameObject particulas = ObjectPoolingManager.Instance.GetObject(m_particulasAparecer, true);
                    particulas.transform.position = transform.position;
                    // Parents the particles under transform.GetChild(0).GetChild(0), so that child
                    // hierarchy must exist.
                    particulas.transform.SetParent(transform.GetChild(0).GetChild(0));

                    particulas.GetComponent<ParticleSystemInstance>().m_looping = false;
                }

                yield return (WaitForSecondsWithPause(11f));
            }

            // The energy panel appears and immunity ends only after the wait, so the prince cannot
            // be hurt during the intro.
            UIBossesEnergyController.Instance.ShowScreen("PrincipeEnergyPanel");

            m_mirarEnDireccion = false;

            m_isInmune = false;
            SetState(PrincipeCelebracionState.ST_IDLE);
        }

        IEnumerator UpdateIdle()
        {
            // After a fixed 2 s wait, idle leads only to kissing.
            m_remainingIdleTime = 2f;
            m_mirarAlJugador = true;
            m_mirarEnDireccion = false;

            yield return WaitForSecondsWithPause(m_remainingIdleTime);
            SetState(PrincipeCelebracionState.ST_KISSING);
        }

        IEnumerator UpdateKissing()
        {
            // Forzamos a que mire al jugador
            SetPlayerTransform();

            // Lanza la animacion de besar
            m_animator.SetTrigger("Beso");

            // Esperamos a que la animación llegue al momento de soltar el beso
            yield return (WaitForSecondsWithPause(0.41f));

            // Instanciamos el beso evil
            EnemyProyectile beso = Instantiate(m_propBeso, m_propBeso.transform.position, Quaternion.identity).GetComponent<EnemyProyectile>();
            beso.gameObject.SetActive(true);
            // The kiss spawns at m_propBeso's current world position and aims 0.9 units below the
            // player target position.
            beso.StartParabolicLaunch(35f, 1, GetTargetPlayerPosition() - Vector3.up * 0.9f, 0, "x", true, m_projectilesManager);


            // Esperamos a que termine la animación y cambiamos de estado
            yield return (WaitForSecondsWithPause(1.79f));

            // Kissing always hands over to the dwarf cycle.
            SetState(PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL);
        }

        IEnumerator UpdateWalking()
        {
            // Miramos a donde vamos a ir
            Vector3 targetPosition = GetNextWalkingTargetPosition();
            // The animation direction is picked once, from the start and end x; the movement
            // itself is a straight GoToPosition.
            m_animator.SetInteger("WalkDirection", GetWalkDirection(transform.position.x, targetPosition.x));

            // Nos movemos
            m_animator.SetBool("Moviendose", true);
            yield return StartCoroutine(GoToPosition(targetPosition));

            // Toggles 0→1→0, so consecutive walks alternate right and left.
            m_walkingID++;
            if (m_walkingID > 1)
            {
                m_walkingID = 0;
            }

            SelectNewAvailableState();
        }

        IEnumerator UpdateWaitingForDwarvesToFall()
        {
            // Esperamos a que terminen de caer los enanos
            if (!m_shootablesDwarfs.Any())
            {
                // Este tiempo es el que tardan los enanos en caer
                CreateShootableDwarfs();
                yield return (WaitForSecondsWithPause(3.2f));
            }

            yield return null;
            SetState(PrincipeCelebracionState.ST_SELECTING_DWARF_TO_SHOOT);
        }

        IEnumerator UpdateSelectingDwarfToShoot()
        {
            SetPlayerTransform();

            // Comprobamos si quedan más para matar
            if (m_shootablesDwarfs.Any())
            {
                // Sacamos un enano de la lista y vamos a por él
                var randomValue = Random.Range(0, m_shootablesDwarfs.Count);

                m_selectedDwarf = m_shootablesDwarfs[randomValue];

                m_indexSelectedDwarve = m_shootablesDwarfs[randomValue].name;

                float dwarvePosiotionX = m_selectedDwarf.transform.position.x;

                // Keeps the dwarf's x but uses y 0 and the born z, so the prince stays in his lane
                // and lines up with the dwarf.
                Vector3 targetPosition = new Vector3(dwarvePosiotionX, 0, m_bornPosition.z);
                m_animator.SetInteger("WalkDirection", GetWalkDirection(transform.position.x, targetPosition.x));

                m_animator.SetBool("Moviendose", true);

                bool isOnPosition = false;

                var dwarve = m_selectedDwarf.GetComponent<Enemy>();

                m_mirarAlJugador = false;
                m_mirarEnDireccion = false;

                // Same movement as GoToPosition, but the selected dwarf is also checked every
                // frame.
                while (!isOnPosition)
                {
                    while (m_isPause.Value)
                    {
                        yield return null;
                    }

                    // If the dwarf has started dying on the way, SetState restarts selection, and
                    // a new dwarf is drawn from the list.
                    if (dwarve.m_haveBeginDie)
                    {
                        SetState(PrincipeCelebracionState.ST_SELECTING_DWARF_TO_SHOOT);
                        break;
                    }

                    // Moves 5 units per second and counts as arrived within 0.1; from 2 units away
                    // that takes about 0.4 s of unpaused frames.
                    transform.position = Vector3.MoveTowards(transform.position, targetPosition, 5 * Time.deltaTime);

                    if (Vector3.Distance(m_transform.position, targetPosition) < 0.1)
                    {
                        isOnPosition = true;
                        // Moviendose stays true here; UpdateShootingDwarf clears it.
                        SetState(PrincipeCelebracionState.ST_SHOOTING_DWARF);
                    }

                    yield return null;
                }
            }
            else
            {
                // With no dwarves left, the kick cycle ends and the prince heads for a balcony.
                SetState(PrincipeCelebracionState.ST_WALKING_TO_BALCONY);
                yield return null;
            }
        }

        IEnumerator UpdateShootingDwarf()
        {
            // Preparamos la patada
            m_selectedDwarf.GetComponent<Enemy>().m_isInmune = true;
            // Fixed 180° yaw for the kick, as for the climb and the descent.
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);

            m_animator.SetBool("Moviendose", false);
            m_animator.SetTrigger("Patear");

            // Esperamos a que la patada llegue a su zenit
            yield return (WaitForSecondsWithPause(1f));

            // Instanciamos el proyectil y lanzamos al enano
            EnemyProyectile dwarve = Instantiate(m_actorChutable, m_selectedDwarf.transform.position, m_actorChutable.transform.rotation).GetComponent<EnemyProyectile>();

            // The dwarf itself is not launched: an m_actorChutable projectile spawned at its
            // position replaces it. Its name leaves m_shootablesDwarfs before Destroy, so
            // selection can never draw the destroyed object.
            OnDwarveDie(m_indexSelectedDwarve);

            Destroy(m_selectedDwarf);

            dwarve.gameObject.SetActive(true);
            // Aimed at the player target position.
            dwarve.StartParabolicLaunch(20f, 1.25f, GetTargetPlayerPosition(), 600f, "z", true, m_projectilesManager);


            // Esperamos a que termine la animación
            yield return (WaitForSecondsWithPause(2f));

            // Cambiamos de estado
            SetState(PrincipeCelebracionState.ST_SELECTING_DWARF_TO_SHOOT);
        }

        IEnumerator UpdateWalkingToBalcony()
        {
            // Elegimos aleatoriamente el lado del balcón por el que vamos a subir
            if (m_balconyCount > 1)
            {
                // With m_balconyCount 2 the side is random and the count drops to 1; the next
                // visit flips the side and restores 2. Example: random left, then right, then
                // random again.
                m_balconySide = Random.value < 0.5;
                m_balconyCount = 1;
            }
            else
            {
                m_balconySide = !m_balconySide;
                m_balconyCount = 2;
            }

            // As in the other walks, y is 0 and z is the born z; only x depends on the side.
            Vector3 targetPosition = new Vector3(0, 0, m_bornPosition.z);

            if (m_balconySide)
            {
                targetPosition.x = m_balconIzquierdaPosicionx;
                m_animator.SetBool("IsOnRightBalcony", false);
            }
            else
            {
                targetPosition.x = m_balconDerechaPosicionx;
                m_animator.SetBool("IsOnRightBalcony", true);
            }

            m_animator.SetInteger("WalkDirection", GetWalkDirection(transform.position.x, targetPosition.x));
            m_animator.SetBool("Moviendose", true);

            if (m_debug)
            {
                Debug.Log("El principe va a subir al balcón " + m_balconySide + ", se aproxima a " + targetPosition);

            }

            m_mirarEnDireccion = false;
            m_mirarAlJugador = false;

            yield return StartCoroutine(GoToPosition(targetPosition));

            m_animator.SetBool("Moviendose", false);

            transform.rotation = Quaternion.Euler(0f, 180f, 0f);


            SetState(PrincipeCelebracionState.ST_GOING_UP_TO_BALCONY);
        }

        IEnumerator UpdateGoingUpBalcony()
        {
            StopBurning();
            SetPlayerTransform();

            // Lanzamos la animacion de subir alto la escalera
            m_animator.SetTrigger("GoUpBalcony");

            // Activamos el evento de subir escaleras
            m_isInmune = true;
            // Immune for the 5 s climb. m_inBalcony is set now, so a death during the climb
            // already takes the balcony death branch.
            m_inBalcony = true;

            Debug.Log("m_balconySide: " + m_balconySide);

            if (m_balconySide)
            {
                Debug.Log("Evento por jefe: " + m_balconIzquierdaEventoSubir);
                EventManager.Instance.SearchForEvent(m_balconIzquierdaEventoSubir);
            }
            else
            {
                Debug.Log("Evento por jefe: " + m_balconDerechaEventoSubir);
                EventManager.Instance.SearchForEvent(m_balconDerechaEventoSubir);
            }


            yield return (WaitForSecondsWithPause(5f));

            // Si ya hemos subido vamos a lo siguiente
            m_isInmune = false;
            // Refills the throw count on every visit.
            m_remaininBalconyAttacks = m_balconNumeroAtaques;

            SetState(PrincipeCelebracionState.ST_PREPARING_ATTACK_FROM_BALCONY);
        }

        IEnumerator UpdatePreparingAttackFromBalcony()
        {
            // Esperamos un frame
            yield return null;

            // Decidimos si el principe va a subir al balcón a atacar
            if (m_remaininBalconyAttacks > 0)
            {
                m_remaininBalconyAttacks--;
                SetState(PrincipeCelebracionState.ST_SHOOTING_FROM_BALCONY);
            }
            else
            {
                m_remaininBalconyAttacks = 0;
                // m_inBalcony is cleared before the descent, so a death during the 5 s descent
                // takes the ground death branch.
                m_inBalcony = false;
                SetState(PrincipeCelebracionState.ST_GOING_DOWN_FROM_BALCONY);
            }

        }

        IEnumerator UpdateGoingDownBalcony()
        {
            // Eliminamos los efectos
            StopBurning();

            // Immune for the 5 s descent.
            m_isInmune = true;

            m_mirarAlJugador = false;
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);

            m_animator.SetTrigger("GetOffBalcony");


            // Cerramos la entrada por el balcon del lado actual
            if (m_balconySide)
            {
                EventManager.Instance.SearchForEvent(m_balconIzquierdaEventoBajar);
            }
            else
            {
                EventManager.Instance.SearchForEvent(m_balconDerechaEventoBajar);
            }

            yield return WaitForSecondsWithPause(5f);

            // Esperamos que termine la animación
            m_isInmune = false;

            // Seleccionamos el siguiente comportamiento
            SelectNewAvailableState();
        }

        IEnumerator UpdateShootingFromBalcony()
        {
            // Forzamos a que mire al jugador
            m_mirarAlJugador = true;

            if (m_debug)
            {
                Debug.Log("<color=#FF994E>¡" + name + " prepara su ataque desde el balcón! m_balconySide = " + m_balconySide + "</color>");
            }

            // Preparamos la animacion de ataque y se lo confiamos a las manos
            if (m_balconySide)
            {
                m_currentBalconyDwarf = m_propEnanoManoIzquierda;
            }
            else
            {
                m_currentBalconyDwarf = m_propEnanoManoDerecha;
            }

            // Animacion de sacar los brazos
            m_animator.SetTrigger("LanzarEnano");
            yield return null;
            yield return (WaitForSecondsWithPause(0.5f));

            // Enseñamos el enano que hemos sacado de la nada
            m_currentBalconyDwarf.SetActive(true);

            // Espermamos a que termine la animacion
            if (m_balconySide)
            {
                // Side-specific wait until the release point: 1.26 s on the left, 0.93 s on the
                // right.
                yield return (WaitForSecondsWithPause(1.26f));
            }
            else
            {
                yield return (WaitForSecondsWithPause(0.93f));
            }
            
            // Lanzamos
            EnemyProyectile enanoProyectile = ObjectPoolingManager.Instance.GetObject(m_currentBalconyDwarf, true).GetComponent<EnemyProyectile>();
            // The pooled copy takes the hand prop's current pose, and then the prop is hidden, so
            // the shown dwarf appears to leave the hand.
            enanoProyectile.transform.position = m_currentBalconyDwarf.transform.position;
            enanoProyectile.transform.rotation = m_currentBalconyDwarf.transform.rotation;
            enanoProyectile.StartParabolicLaunch(15f, 1.5f, GetTargetPlayerPosition(), 600f, "z", true, m_projectilesManager);

            // Ocultamos la mano conjunta
            m_currentBalconyDwarf.SetActive(false);

            yield return (WaitForSecondsWithPause(0.86f));

            // Loops back to decrement the counter and possibly throw again.
            SetState(PrincipeCelebracionState.ST_PREPARING_ATTACK_FROM_BALCONY);
        }

        IEnumerator UpdateGoingToChangeNextBehavior()
        {
            // Immune for the rest of the death sequence; none of the later states lowers it before
            // Destroy.
            m_isInmune = true;

            // Eliminamos los efectos
            StopBurning();

            m_animator.SetBool("Moviendose", false);

            // Si el principe estaba en el balcon manejamos este caso
            if (m_inBalcony)
            {
                m_propEnanoManoDerecha.SetActive(false);
                m_propEnanoManoDerecha.SetActive(false);

                if (m_currentBalconyDwarf != null)
                {
                    m_currentBalconyDwarf.SetActive(false);
                }

                // Miramos a la posición en la que vamos a volver
                transform.LookAt(m_bornPosition);

                m_animator.SetTrigger("MorirBalcon");

                if (m_balconySide)
                {
                    EventManager.Instance.SearchForEvent(m_balconIzquierdaEventoMorir);
                }
                else
                {
                    EventManager.Instance.SearchForEvent(m_balconDerechaEventoMorir);
                }

                yield return (WaitForSecondsWithPause(0.76f));

                // Restores the camera to the initial orientation, looked up by name.
                m_cameraOrientation.CheckEvent(m_orientacionCamaraInicial);

                AudioManager.Instance.Play(this, m_sonidoMuerteDesdeBalcon, true, null, transform.position);

                yield return (WaitForSecondsWithPause(1.403f));
            }

            // El principe estaba en el suelo, manejamos este otro caso
            else
            {

                m_animator.SetTrigger("Morir");


                yield return (WaitForSecondsWithPause(0.867f));
            }

            // Both death branches end with the run back to m_bornPosition.
            SetState(PrincipeCelebracionState.ST_RUNNING_TO_BORN_POSITION);
        }

        IEnumerator UpdateGoingToNextNextBehavior()
        {
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);

            for (int i = 0; i < m_shootablesDwarfs.Count; i++)
            {
                // Kills every remaining dwarf before the explosion and the mutation.
                m_shootablesDwarfs[i].GetComponent<Enemy>().KillEnemy(false);
            }

            //Creamos la explosión
            Explosion.MakeExplosion(10f, transform.position, m_explosionMask, DamageType.BombRear, 100, 0f);

            yield return null;

            m_animator.SetTrigger("Mutar");

            EventManager.Instance.SearchForEvent(m_eventoCambioEstado);

            yield return (WaitForSecondsWithPause(1.6f));

            // The angry prince is activated after the 1.6 s mutation wait, and destroying this
            // object ends its coroutines.
            m_principeEnfadado.SetActive(true);

            Destroy(gameObject);
        }

        IEnumerator UpdateRunningToBornPosition()
        {
            // Keeps immunity on during the run back.
            m_isInmune = true;

            m_animator.SetBool("Moviendose", true);

            yield return StartCoroutine(GoToPosition(m_bornPosition));
            SetState(PrincipeCelebracionState.ST_CHANGING_TO_NEXT_BEHAVIOR);
        }

        #endregion

        #region METODOS

        /// <summary>
        /// Builds a fresh list from m_enanosAlNacer. Each dwarf gets this prince on its
        /// DwarveListener and is renamed to its data name, which OnDwarveDie matches on.
        /// </summary>
        private void CreateShootableDwarfs()
        {
            m_shootablesDwarfs = new List<GameObject>();
            for (int i = 0; i < m_enanosAlNacer.Count; i++)
            {
                GameObject nuevo = Instantiate(m_enanosAlNacer[i].m_prefab, m_enanosAlNacer[i].m_position, Quaternion.identity);
                nuevo.GetComponent<DwarveListener>().m_principe = this;
                nuevo.name = nuevo.GetComponent<Enemy>().m_data.m_name;

                m_shootablesDwarfs.Add(nuevo);
            }
        }

        /// <summary>
        /// Moves straight toward target at 5 units/s, waits while paused and stops within 0.1
        /// units; 4 units takes about 0.8 s. Clears Moviendose on arrival.
        /// </summary>
        IEnumerator GoToPosition(Vector3 target)
        {
            bool isOnPosition = false;

            while (!isOnPosition)
            {
                while (m_isPause.Value)
                {
                    yield return null;
                }

                transform.position = Vector3.MoveTowards(transform.position, target, 5 * Time.deltaTime);

                if (Vector3.Distance(m_transform.position, target) < 0.1)
                {
                    isOnPosition = true;
                }

                yield return null;
            }

            m_animator.SetBool("Moviendose", false);
        }

        /// <summary>
        /// Returns Derecha (2) when the target has a smaller x and Izquierda (0) otherwise,
        /// including equal x; from x 3 to x −1 it gives 2.
        /// </summary>
        private int GetWalkDirection(float positionX, float targetPositionX)
        {
            if (positionX > targetPositionX)
            {
                return (int)WalkDirection.Derecha;
            }

            return (int)WalkDirection.Izquierda;
        }

        /// <summary>
        /// Weighted draw from a 15-entry list: idle 1, walk 2, kiss 4, dwarves 4 and balcony 4, so
        /// kissing has a 4/15 chance.
        /// </summary>
        private void SelectNewAvailableState()
        {
            List<PrincipeCelebracionState> targets = new List<PrincipeCelebracionState>();

            targets.Add(PrincipeCelebracionState.ST_IDLE);

            //Andar
            targets.Add(PrincipeCelebracionState.ST_WALKING);
            targets.Add(PrincipeCelebracionState.ST_WALKING);

            //Besar
            targets.Add(PrincipeCelebracionState.ST_KISSING);
            targets.Add(PrincipeCelebracionState.ST_KISSING);
            targets.Add(PrincipeCelebracionState.ST_KISSING);
            targets.Add(PrincipeCelebracionState.ST_KISSING);

            //Enanos
            targets.Add(PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL);
            targets.Add(PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL);
            targets.Add(PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL);
            targets.Add(PrincipeCelebracionState.ST_WAITING_FOR_DWARVES_TO_FALL);

            //Balcon
            targets.Add(PrincipeCelebracionState.ST_WALKING_TO_BALCONY);
            targets.Add(PrincipeCelebracionState.ST_WALKING_TO_BALCONY);
            targets.Add(PrincipeCelebracionState.ST_WALKING_TO_BALCONY);
            targets.Add(PrincipeCelebracionState.ST_WALKING_TO_BALCONY);

            int randomValue = Random.Range(0, targets.Count);
            SetState(targets[randomValue]);
        }

        /// <summary>
        /// Case 0 adds an int from 3 to 5 to x and case 1 adds one from −6 to −4, because the int
        /// Random.Range excludes the max. Example: x 1 with a draw of 4 gives target x 5. The
        /// target stays at y 0 and the born z.
        /// </summary>
        private Vector3 GetNextWalkingTargetPosition()
        {
            Vector3 currentLocation = transform.position;

            switch (m_walkingID)
            {
                case 0:
                    float finalposition = Random.Range(3, 6);
                    return new Vector3(currentLocation.x + finalposition, 0, m_bornPosition.z);
                case 1:
                    float leftFinalPosition = Random.Range(-6, -3);
                    return new Vector3(currentLocation.x + leftFinalPosition, 0, m_bornPosition.z);
                default:
                    // UpdateWalking keeps m_walkingID at 0 or 1, so this branch runs only if that
                    // rule is broken.
                    Debug.LogError("la nueva posicion de andar es el origen y nunca deberia ser eso, comprueba m_walkingID");
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// Removes only the first entry whose name is contained in dwarveName, then stops; with no
        /// match the list is unchanged. Entries that share a data name are told apart only by list
        /// order.
        /// </summary>
        public void OnDwarveDie(string dwarveName)
        {
            for (int i = 0; i < m_shootablesDwarfs.Count; i++)
            {
                if (dwarveName.Contains(m_shootablesDwarfs[i].name))
                {
                    m_shootablesDwarfs.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Public entry into the death sequence; SetState cancels whatever state is running.
        /// </summary>
        public void DieCelebracion()
        {
            SetState(PrincipeCelebracionState.ST_GOING_TO_CHANGE_NEXT_BEHAVIOR);
        }

        #endregion
    }



}
