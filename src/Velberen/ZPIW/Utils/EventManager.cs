using UnityEngine;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using PelvaNix.Managers;

namespace Velberen.ZPIW.Utils
{
    /// <summary>
    /// Drives the level's scripted events. It keeps one current event coroutine at a time and a
    /// separate ordered line of events that runs them one after another. It needs LevelManager,
    /// ResultScreenManager and MultiplayerManager on the same object.
    /// </summary>
    [RequireComponent(typeof(LevelManager))]
    [RequireComponent(typeof(ResultScreenManager))]
    [RequireComponent(typeof(MultiplayerManager))]
    public class EventManager : MonoBehaviour
    {
        [HideInInspector]
        public static EventManager Instance;

        public bool m_debug;
        public bool m_playFirstEventAtStart;
        public BoolVariable m_inCinematicMode;
        public BoolVariable m_levelEnded;
        public BoolVariable m_canCountTime;
        public BoolVariable m_isPaused;
        public GameObject m_levelBoss;
        public LevelEventsContainer m_levelEventsContainer;
        public DialogueBoxManager m_dialogueBoxManager;
        public InformativeMarkManager m_informativeMarkManager;

        //Estos valores se recogen en LevelManager
        [HideInInspector]
        public CurrentPlayerAnimator m_player1Animator;
        [HideInInspector]
        public PlayerStateManager m_player1StateManager;
        [HideInInspector]
        public CurrentPlayerAnimator m_player2Animator;
        [HideInInspector]
        public PlayerStateManager m_player2StateManager;
        [HideInInspector]
        public bool m_inArcadeMode;
        //Colocado dentro de este script, pero debería estar en LevelManager o en un gestor de caratula/menu
        [HideInInspector]
        public bool m_isPausedInGame = false;

        private ProjectilesManager m_projectilesManager;
        private GameObject m_cameraHolder;
        private CameraOrientation m_cameraOrientation;
        private EnemySpawner m_enemySpawner;
        private ResultScreenManager m_resultScreenManager;
        private MultiplayerManager m_multiplayerManager;
        //Lista que almacena los events consecutivos en cada punto de ejecución
        private List<EventData> m_lineOfEventData;
        //Almacena la coroutina para que en caso de activarse un evento mientras se esta reproduciendo otro 
        //se pueda parar la coroutina y reproducir el nuevo evento
        private Coroutine m_currentEventExecution;
        //Indica si se esta en modo multijugador
        private BoolVariable m_inMultiplayerMode;

        //Cuando se envia un evento nuevo se cambia este guarda el nombre del evento desactivador para que luego en un trigger
        //solo se active ese evento
        private string m_desactivadorActual;

        //Indicador de si se esta ejecutando un evento
        private bool m_isPlaying;

        /// <summary>
        /// Called from outside rather than from Awake or Start, because the player references are
        /// set by LevelManager. Instance is only assigned here, so anything reading it before this
        /// call gets the previous value.
        /// </summary>
        public void InitializeEventManager()
        {
            //Se recojen las referencias de ProjectilesManager y CameraOrientation
            m_projectilesManager = GetComponent<ProjectilesManager>();
            // Requires Camera.main to have a parent that holds CameraOrientation, or this line
            // throws.
            m_cameraHolder = Camera.main.transform.parent.gameObject;
            m_cameraOrientation = m_cameraHolder.GetComponent<CameraOrientation>();
            m_resultScreenManager = GetComponent<ResultScreenManager>();
            m_multiplayerManager = GetComponent<MultiplayerManager>();

            //Se recoge los valores de si se esta en modo multijugador
            m_inCinematicMode.Value = false;
            m_inMultiplayerMode = m_multiplayerManager.m_multiplayerEnabled;
            m_levelEnded.Value = false;
            m_enemySpawner = GetComponent<EnemySpawner>();

            //Se inicializa la lista de eventos que se puede añadir a la linea de eventos
            m_lineOfEventData = new List<EventData>();

            //Se asigna la instancia
            Instance = this;

            //Si el primer evento debe de ejecutarse al empezar el nivel entonces se reproduce
            if (m_playFirstEventAtStart)
            {
                // With m_playFirstEventAtStart set, m_eventDatas must have at least one entry. In
                // arcade mode, a first event marked m_ignorarArcade ends initialization here
                // without playing anything.
                if (m_levelEventsContainer.m_eventDatas[0].m_ignorarArcade && m_inArcadeMode)
                {
                    return;
                }

                m_currentEventExecution = StartCoroutine(ExecuteEvent(m_levelEventsContainer.m_eventDatas[0]));
            }
        }

        /*
         * Funcion que ejecuta la linea de eventos para terminar el nivel
         */
        public void EndLevel()
        {
            // PlayLineOfEvents(true) sets m_levelEnded, so a second EndLevel call queues nothing
            // more.
            if (!m_levelEnded.Value)
            {
                if(m_debug)
                {
                    Debug.Log("Se ejecuta la linea de eventos para terminar el nivel");
                }

                //Se desactiva el reloj del nivel
                m_canCountTime.Value = false;
                // Order matters because the line runs its events in insertion order. A name with
                // no matching event adds nothing, and a name shared by several events adds all of
                // them.
                AddEventToLine("FinalNivelMuerteUltimoEnemigo");
                AddEventToLine("FinalNivelAntesDeRecuento");
                AddEventToLine("FinalNivelEnRecuento");
                PlayLineOfEvents(true);
            }
        }

        /*
       * Cuando se spawnea un GroupOfEnemies entonces se llama a esta funcion por medio del GroupOfEnemiesTrigger
       * Comprueba los eventos de la camara y se comprueba si hay un evento
       */
        #region TRIGGERS
        public void NewEnemyGroupInScene(string enemyGroupName)
        {
            // Fetched again in case this is called before InitializeEventManager has run.
            if (m_cameraOrientation == null)
            {
                m_cameraOrientation = Camera.main.transform.parent.gameObject.GetComponent<CameraOrientation>();
            }

            //Busca si se activa un evento de cambio de la camara
            m_cameraOrientation.CheckEvent(enemyGroupName);

            //Busca si se activa algún otro evento
            if (enemyGroupName != "Escenario")
            {
                // "Escenario" only triggers camera events and never a level event.
                SearchForEvent(enemyGroupName);
            }
        }

        /*
         * Función que comprueba ente todos los eventos existentes si se activa alguno con el mismo nombre que el evento recibido, y si es asi lo ejecuta
         */
        public bool SearchForEvent(string eventName)
        {
            // Only the first event with a matching name counts. If that event is skipped for
            // arcade mode, later events with the same name are never checked.
            foreach (EventData eventData in m_levelEventsContainer.m_eventDatas)
            {
                if (eventData.m_nombre == eventName)
                {
                    if (eventData.m_ignorarArcade && m_inArcadeMode)
                    {
                        return false;
                    }
                    // The running event is cut short before the new one starts, so the two never
                    // share the cinematic state.
                    TryToStopEvent();
                    m_currentEventExecution = StartCoroutine(ExecuteEvent(eventData));
                    return true;
                }
            }

            return false;
        }

        /*
         * Debido a que hay eventos que se ejecutan varios a la vez, se para la corrutina el evento que se estaba reproduciendo para que el nuevo evento
         * mantenga la continuidad
         * El único problema es que se cuelga la cinemática y se necesita llamar a la corrutina de manera externa
         */
        public void TryToStopEvent()
        {
            // Only stops m_currentEventExecution. Events started by the line of events are not
            // stored there, so they keep running.
            if (m_isPlaying)
            {
                Debug.Log("¡Se estaba reproduciendo un evento y se corta en seco!");
                StopCoroutine(m_currentEventExecution);
                if (m_inCinematicMode.Value)
                {
                    StopCinematicEventMode();
                }
                m_isPlaying = false;
            }
        }
    #endregion

        #region LINEA DE EVENTOS
        /*
         * Funcion que añade el evento de finales de nivel a la lista
         */
        public void AddEventToLine(string eventName)
        {
            // Entries pile up across calls, and the shown code never removes them.
            foreach (EventData eventData in m_levelEventsContainer.m_eventDatas)
            {
                if (eventData.m_nombre == eventName)
                {
                    m_lineOfEventData.Add(eventData);
                }
            }
        }

        /*
         * Funcion que llama a la corrutina para reproducir la linea de eventos
         * Se necesita que el evento no esté en una corrutina externa para que no se pare
         */
        public void PlayLineOfEvents(bool finalEvents)
        {
            // Setting m_levelEnded to true makes StopCinematicEventMode leave the players disabled
            // during the result sequence.
            m_levelEnded.Value = finalEvents;
            // Started on this component and not stored in m_currentEventExecution, so
            // TryToStopEvent cannot halt the line.
            StartCoroutine(ExecuteLineOfEvents());
        }

        /*
         * Esta funcion recorre la lista y ejecuta los eventos en ella uno tras otro
         */
        IEnumerator ExecuteLineOfEvents()
        {
            // Each event finishes before the next one begins. Adding to the list while this loop
            // runs would throw.
            foreach (EventData eventData in m_lineOfEventData)
            {
                yield return StartCoroutine(ExecuteEvent(eventData));
            }
            yield return null;
        }
        #endregion

        #region EVENTOS
        /**
      * Metodo que ejecuta el evento. Recibe la informacion del evento.
      * Para el evento mientras se lanza una cinemática
      * Lanza los cambios de UI para la cinemática
      * Una vez acaba todas las acciones para un cierto tiempo. Para saber cuánto tiempo casta hay que estar preguntando
      * Al acabar de lanzar las acciones tras el tiempo introducido se hace la transición y se vuelve al juego
      */
        IEnumerator ExecuteEvent(EventData eventData)
        {
            //Se indica que se esta reproduciendo un evento y que no se pueden parar los eventos
            m_isPlaying = true;

            //Recogemos las acciones del evento
            EventAction[] eventActions = eventData.m_eventActions;

            //Controlamos el tiempo para esperar a que se acaban las acciones
            float duracionAccion = 0;
            // Running total of the waits from Reproducir actions of the time kind.
            float tiempoEsperado = 0;


            //Almacenamos el nombre del evento que desactiva a este evento
            m_desactivadorActual = eventData.m_desactivadores;

            //Si el evento que se esta reproduciendo es el último que calcula el número de puntos que ha dado el player
            if (eventData.m_nombre == "FinalNivelAntesDeRecuento")
            {
                //Calculamos el número de puntos que ha dado el player
                m_resultScreenManager.SetResultScore();
            }

            //Si se puede destruir los proyectiles se destruyen
            if (eventData.m_destruirProyectiles)
            {
                // Projectiles are removed before the initial wait, so they are gone even while the
                // event is still waiting to start.
                m_projectilesManager.DestroyAllActiveProjectiles();
            }

            //Se espera antes de iniciar el evento
            yield return WaitForSecondsWithPause(eventData.m_tiempoEsperaAntesDeEjecutarse);

            //En caso de ser cinemático se para el nivel y se colocan las barras negras
            //Además se desactivan los jugadores
            if (eventData.m_esCinematico)
            {
                // Sets cinematic mode, fades the UI, freezes the "Proj" time layer and disables
                // live players, in that order. StopCinematicEventMode undoes each of these steps.
                m_inCinematicMode.Value = true;

                CinematicAlpha.Instance.MakeUITransitionByEvent(0, -1);

                // Poner a 0 la escala de tiempo de los proyectiles
                UpdateManager.Instance.SetLayerTimeScale("Proj", 0);

                //Si no está muerto
                if (!m_player1StateManager.m_playerHealthManager.m_playerIsDead.Value)
                {
                    // Dead players are left untouched, so they are not revived when the event
                    // ends.
                    m_player1StateManager.ChangePlayerStateByEvent(EventData.Accion.desactivar);
                    m_player1Animator.m_animator.SetBool("Especial", true);
                }
                // Player 2 is only handled in multiplayer mode.
                if (m_inMultiplayerMode.Value && !m_player2StateManager.m_playerHealthManager.m_playerIsDead.Value)
                {
                    m_player2StateManager.ChangePlayerStateByEvent(EventData.Accion.desactivar);
                    m_player2Animator.m_animator.SetBool("Especial", true);
                }
            }

            //Si ha de poner las franjas settea por medio del singleton la cantidad de franjas
            if (eventData.m_franjas)
            {
                CinematicAlpha.Instance.SetBars(true);
            }


            if(m_debug)
            {
                Debug.Log("--- INICIO EVENTO " + eventData.m_nombre + " con " + eventActions.Length + " acciones");
            }

            //Ejecutar todas las acciones del evento
            for (int i = 0; i < eventActions.Length; i++)
            {
                // Other actions run at once without waiting. A Reproducir action of the acciones
                // kind first waits for the longest duration seen since the last wait. For example,
                // actions of 2.5 s and 4 s give a 4 s wait, then the count resets. A Reproducir
                // action of the tiempo kind waits for the value DoAction returns.
                if(eventActions[i] is Reproducir)
                {
                    Reproducir accionReproducir = (Reproducir)eventActions[i];
                    
                    if(accionReproducir.m_tipoDuracion == EventData.TipoDuracion.acciones)
                    {
                        float espera = duracionAccion;
                        // Waits of 0.01 s or less are skipped.
                        if (espera > 0.01)
                        {
                            Debug.Log("Tiempo de espera con accion: " + espera);
                            yield return WaitForSecondsWithPause(espera);
                        }
                        duracionAccion = 0;
                    }
                    else if(accionReproducir.m_tipoDuracion == EventData.TipoDuracion.tiempo)
                    {
                        tiempoEsperado += accionReproducir.DoAction();
                        Debug.Log("Tiempo de espera por tiempo: " + accionReproducir.DoAction());
                        yield return WaitForSecondsWithPause(accionReproducir.DoAction());
                    }
                }
                else
                {
                    //Ejecuta la acción y guarda la duración del PlayableDirector
                    float duracionAccionActual = eventActions[i].DoAction();

                    //Si la duracion de la accion es superior a lo que existia se cambia
                    if (duracionAccionActual > duracionAccion)
                    {
                        // Uses the maximum rather than the sum, because these actions run in
                        // parallel: 2 s and 3 s give 3 s.
                        duracionAccion = duracionAccionActual;
                    }
                }
            }

            if(m_debug)
            {
                Debug.Log("--- FIN DE EVENTO " + eventData.m_nombre);
            }

            //Si tiene franjas se quitan
            if (eventData.m_franjas)
            {
                CinematicAlpha.Instance.SetBars(false);
            }

            //Si es cinemático se comienza la transición y se vuelve a activar el player y sus proyectiles
            if (eventData.m_esCinematico)
            {
                // Only restores the game if nothing else has already left cinematic mode, for
                // example TryToStopEvent.
                if (m_inCinematicMode.Value)
                {
                    StopCinematicEventMode();
                }
            }

            //Indicamos que se ha terminado el evento y se pueden atender otros
            m_isPlaying = false;
            // m_isPlaying is cleared before this final frame, so a new event can already start.
            yield return null;
        }


        /*
         * Esta en eventmanager para poderse llamar desde eventdata cuando se acaba de reproducir una cinematica 
         * y poder llamar a los cambios sin tener que volver a esperar por la transicion
         */
        public void StopCinematicEventMode()
        {
            //Y de no estar el level ended
            if (!m_levelEnded.Value)
            {
                // Skipped once the level has ended, so cinematic mode, the frozen projectiles and
                // the disabled players all stay in place for the results.
                m_inCinematicMode.Value = false;
                
                CinematicAlpha.Instance.MakeUITransitionByEvent(1, -1);
                // Poner a 1 la escala de tiempo de los proyectiles
                UpdateManager.Instance.SetLayerTimeScale("Proj", 1);

                //Si no está muerto
                if (!m_player1StateManager.m_playerHealthManager.m_playerIsDead.Value)
                {
                    m_player1Animator.m_animator.SetBool("Especial", false);
                    m_player1StateManager.ChangePlayerStateByEvent(EventData.Accion.activar);

                }
                if (m_inMultiplayerMode.Value && !m_player2StateManager.m_playerHealthManager.m_playerIsDead.Value)
                {
                    m_player2Animator.m_animator.SetBool("Especial", false);
                    m_player2StateManager.ChangePlayerStateByEvent(EventData.Accion.activar);
                }
            }
        }

    #endregion

    // USO: yield return(se puede cambiar el modo de espera) WaitForSecondsWithPause(1);
    // "yield return" solo si prefieres esperar a que se pause el juego (p.e. en una corrutina), sino solamente hay que llamar
    public Coroutine WaitForSecondsWithPause(float time)
        {
            // Runs on this component. The caller only waits if it yields the returned Coroutine.
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            // Time only counts down while neither pause flag is set. It uses unscaled time, so
            // Time.timeScale has no effect. Each frame counts for at most 0.033 s, so a 0.2 s
            // hitch advances the wait by only 0.033 s.
            while (time > 0)
            {
                yield return null;
                // Importante el yield return null dentro del while para que siga funcionando cuando 
                // m_isPaused.Value == false. Lo mejor es ponerlo siempre en la primera linea del while

                if (!m_isPaused.Value && !m_isPausedInGame)
                {
                    time -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.033f);
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
