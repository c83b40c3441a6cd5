/*
 * Sets up and runs one gameplay level. Start stores this component in the static Instance and
 * builds player 1 from the global game stats, with the camera configured from LevelData. After a
 * short delay a coroutine starts the event manager, enemy spawner, scene particles, audio,
 * multiplayer state, screen fade and timer, in that order. AddPlayer2 brings in a second player
 * and points the camera, both players' movement and the event manager at it, so it relies on that
 * coroutine having already run. TryResetLevel takes a death cause and, by game mode, schedules a
 * delayed load of either the GameOver or the Loading scene. m_currentBackgroundMusic is the one
 * track the music methods share, and StopLevelMusic stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velberen.Plugins.Data;
using PelvaNix.Managers;
using PelvaNix;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.UI;
using Steamworks;

namespace Velberen.ZPIW.Managers
{
    /// <summary>
    /// MultiplayerManager and PauseManager are also fetched with GetComponent, but they are not in
    /// this list, so the GameObject has to carry them separately.
    /// </summary>
    [RequireComponent(typeof(EventManager))]
    [RequireComponent(typeof(EnemySpawner))]
    [RequireComponent(typeof(TimerManager))]
    [RequireComponent(typeof(SceneParticleSystemManager))]
    public class LevelManager : MonoBehaviour
    {
        //-----------------------//
        //----- VARIABLES -------//
        //-----------------------//
        #region VARIABLES
        public enum DieTypes
        {
            /// <summary>
            /// ByHealth ends the level only once every player present is dead; ByTime ends it
            /// unconditionally after making the players invulnerable.
            /// </summary>
            ByHealth,
            ByTime
        }
        /// <summary>
        /// Assigned in Start rather than Awake, so code that reads it before this component's Start
        /// runs gets whatever was stored before.
        /// </summary>
        [HideInInspector] public static LevelManager Instance;

        public GameObject m_zpiwInputManager;
        public GlobalGameStats m_globalGameStats;
        public LevelData m_levelData;

        /// <summary>
        /// The z depth the players are placed at; it comes from the level's
        /// m_profundidadDelJugador.
        /// </summary>
        public FloatVariable m_playerDistance;
        /// <summary>
        /// Reset to Vector3.zero each time a level initialises.
        /// </summary>
        public Vector3Variable m_nextItemTargetPosition;

        //OPCIONES DE CONTROL
        public BoolVariable m_simplifiedControlOption;
        /// <summary>
        /// Copied from m_simplifiedControlOption when the level starts; player 2's flag is copied
        /// the same way in AddPlayer2.
        /// </summary>
        public BoolVariable m_simplifiedControlActive_player1;
        public BoolVariable m_simplifiedControlActive_player2;
        public BoolVariable m_canCountTime;

        /// <summary>
        /// Cleared at the start of InitializeLevel.
        /// </summary>
        public BoolVariable m_levelEnded;

        /// <summary>
        /// Set true only after the enemy spawner has been initialised in the delayed coroutine.
        /// </summary>
        public BoolVariable m_canSpawnEnemies;

        /// <summary>
        /// Raised only when player 1 is dead and player 2 is either absent or also dead, just
        /// before the scene change is scheduled.
        /// </summary>
        public GameEvent m_onPlayersDead;
        /// <summary>
        /// Together with m_onPlayer2Death, raised from NotifyDeathsToHud on every TryResetLevel
        /// call, whatever the cause.
        /// </summary>
        public GameEvent m_onPlayer1Death;
        public GameEvent m_onPlayer2Death;

        /// <summary>
        /// Activated in InitializeLevel so it is already on, and activated again just before the
        /// opening FadeScreen call.
        /// </summary>
        public GameObject m_cinematicAlphaCanvas;

        /// <summary>
        /// Optional; when it is set, a pooled copy is placed at player 2's spawn point.
        /// </summary>
        public GameObject m_player2InstantiationParticles;
        /// <summary>
        /// Played only if player 2 joins after the level finished initialising.
        /// </summary>
        public AudioData m_player2InstantiationSound;

        [HideInInspector] public GameObject m_player1;
        /// <summary>
        /// Stays null until AddPlayer2 runs; the death and time-out logic treats null as a
        /// single-player game.
        /// </summary>
        [HideInInspector] public GameObject m_player2;

        /// <summary>
        /// The track StopLevelMusic stops; null until some music has been started.
        /// </summary>
        [HideInInspector] public AudioData m_currentBackgroundMusic;
        [HideInInspector] public AudioData m_currentAmbientSound;

        /// <summary>
        /// Copied, together with m_currentsceneXMin, from LevelData's scene bounds in
        /// InitializeLevel.
        /// </summary>
        [HideInInspector] public float m_currentsceneXMax;
        [HideInInspector] public float m_currentsceneXMin;

        [HideInInspector] public MultiplayerManager m_multiplayerManager;

        private EventManager m_eventManager;
        private EnemySpawner m_enemySpawner;
        private TimerManager m_timerManager;
        private SceneParticleSystemManager m_sceneParticleSystemManager;
        private PlayerStateManager m_player1StateManager;
        private CameraMovement m_cameraMovement;
        /// <summary>
        /// Taken from GlobalGameStats in InitializeLevel; its Value is set false when the mode does
        /// not allow multiplayer.
        /// </summary>
        private BoolVariable m_inMultiplayerMode;

        private bool m_tieneSuelo;
        /// <summary>
        /// Set true at the end of the delayed initialisation; a player 2 added before that joins
        /// without the join sound.
        /// </summary>
        private bool m_levelInitialized;

        /// <summary>
        /// The initial wait before the level components start, and also the base delay for the
        /// music and ambient sound.
        /// </summary>
        private const float FadeDelay = 0.05f;
        /// <summary>
        /// Cached so the coroutine does not allocate a new WaitForSeconds.
        /// </summary>
        private WaitForSeconds m_fadeDelayWait = new WaitForSeconds(FadeDelay);
        #endregion VARIABLES

        //--------------------//
        //-- METODOS--- ------//
        //--------------------//
        #region METODOS
        private void Awake()
        {

        }

        private void Start()
        {
            Instance = this;
            InitializeLevel();
        }

        /// <summary>
        /// Player 1 is created first because the multiplayer manager, the state setup and the
        /// camera below all take references to it.
        /// </summary>
        private void InitializeLevel()
        {
            m_levelEnded.Value = false;

            m_simplifiedControlActive_player1.Value = m_simplifiedControlOption.Value;
            // Records this level's id as the last level played in the current order line.
            m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed = m_levelData.m_levelId;
            m_inMultiplayerMode = m_globalGameStats.m_inMultiplayerMode;
            m_playerDistance.Value = m_levelData.m_profundidadDelJugador;

            //COMIENZO DE PLAYER SCRIPTS INITIALIZING
            m_player1 = Instantiate(m_globalGameStats.m_player1Character, Vector3.forward * m_playerDistance.Value, Quaternion.identity);
            // Passes the same distance limit the camera gets further down.
            m_player1.GetComponent<PlayerMovement>().m_maxDistanceBetweenPlayers = m_levelData.m_maxDistanceBetweenPlayers;
            m_player1.GetComponent<PlayerStateManager>().m_levelManager = this;

            m_multiplayerManager = GetComponent<MultiplayerManager>();
            m_multiplayerManager.m_player2AllowedToPause.Value = false;
            m_multiplayerManager.m_levelManager = this;
            // The multiplayer manager is given player 1's dead flag.
            m_multiplayerManager.m_player1IsDead = m_player1.GetComponent<PlayerHealthManager>().m_playerIsDead;

            m_player1StateManager = m_player1.GetComponent<PlayerStateManager>();

            // Boss levels and every non-story mode pass false. Only non-boss story levels pass the
            // level's m_jugadorComienzaDesactivado; for example, a story level with that flag true
            // calls InitializePlayerState(true).
            if((m_levelData.m_nivelDeJefe == true) || ((m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia)))
            {
                m_player1StateManager.InitializePlayerState(false);
            }
            else
            {
                m_player1StateManager.InitializePlayerState(m_levelData.m_jugadorComienzaDesactivado);
            }

            // Chooses the animator set by the level's wind flag; AddPlayer2 makes the same choice
            // for player 2.
            if (m_levelData.m_nivelConViento == true)
            {
                m_player1.GetComponent<PlayerAnimationManager>().SetWindAnimator();
            }
            else
            {
                m_player1.GetComponent<PlayerAnimationManager>().SetDefaultAnimator();
            }
            //FIN de PLAYER SCRIPTS INITIALIZING


            //Camera Initializing
            #region Camera Initializing 
            Camera.main.fieldOfView = m_levelData.m_CameraFov;
            // CameraMovement is looked up on the main camera's parent, so the main camera must
            // have a parent that carries it.
            m_cameraMovement = Camera.main.transform.parent.GetComponent<CameraMovement>();
            m_cameraMovement.m_maxDistanceBetweenPlayers = m_levelData.m_maxDistanceBetweenPlayers;
            m_cameraMovement.m_player1Target = m_player1.transform;
            m_cameraMovement.m_xMin = m_levelData.m_cameraXMin;
            m_cameraMovement.m_xMax = m_levelData.m_cameraXMax;
            m_cameraMovement.CanCorrectCamera = true;
            // The orientation is initialised before the instant orientation is applied.
            m_cameraMovement.GetComponentInParent<CameraOrientation>().InitializeCameraOrientation();
            m_cameraMovement.GetComponentInParent<CameraOrientation>().InstantCameraOrientation(m_levelData.m_normalCameraOrientation);
            #endregion Camera Initializing

            m_currentsceneXMax = m_levelData.m_sceneXMax;
            m_currentsceneXMin = m_levelData.m_sceneXMin;

            m_nextItemTargetPosition.Value = Vector3.zero;

            // Turned on here, before the delayed coroutine starts the fade.
            m_cinematicAlphaCanvas.SetActive(true);

            // Everything else starts FadeDelay later, in the coroutine.
            StartCoroutine(InitializeLevelComponentsInTime());
        }

        private IEnumerator InitializeLevelComponentsInTime()
        {
            // The rest runs 0.05 s after Start, so an AddPlayer2 call before then would find
            // m_eventManager and m_enemySpawner unset.
            yield return m_fadeDelayWait;

            m_eventManager = GetComponent<EventManager>();
            // Every mode other than Historia counts as arcade for the event manager.
            m_eventManager.m_inArcadeMode = m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia;
            m_eventManager.m_player1Animator = m_player1.GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_eventManager.m_player1StateManager = m_player1StateManager;
            m_eventManager.InitializeEventManager();

            //SPAWNER DE ENEMIGOS
            m_enemySpawner = GetComponent<EnemySpawner>();
            // The spawner's clean-up target comes from the level's
            // m_objetivoDePuntuacionDeDestruccion.
            m_enemySpawner.m_cleanUpTarget = m_levelData.m_objetivoDePuntuacionDeDestruccion;
            m_enemySpawner.InitializeEnemySpawner();

            m_canSpawnEnemies.Value = true;
            //FIN DE SPAWNER DE ENEMIGOS


            //INICIO SISTEMA DE PARTICULAS DE LA ESCENA
            m_sceneParticleSystemManager = GetComponent<SceneParticleSystemManager>();
            m_sceneParticleSystemManager.InitializeManager();


            //INICIO MUSICA DE FONDO
            if (m_levelData.m_musicFile != null && m_levelData.m_reproduceMusicaAlEmpezar == true)
            {
                m_currentBackgroundMusic = m_levelData.m_musicFile;
                // Music waits for the base delay plus a quarter of the start fade; with a 2 s fade
                // that is 0.05 + 0.5 = 0.55 s.
                AudioManager.Instance.PlayDelayed(this, m_currentBackgroundMusic, FadeDelay + (m_levelData.m_tiempoFadeAlComenzar * 0.25f));
            }

            //INICIO SONIDO AMBIENTAL
            if (m_levelData.m_environmentSoundFile != null)
            {
                m_currentAmbientSound = m_levelData.m_environmentSoundFile;
                // Ambient sound starts after the base 0.05 s only, ahead of the music.
                AudioManager.Instance.PlayDelayed(this, m_levelData.m_environmentSoundFile, FadeDelay);
            }


            //INICIO DE SCRIPTS DE MULTIJUGADOR
            if (m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia && m_levelData.m_pruebaControl == false)
            {
                // If multiplayer is already on, it is activated directly; otherwise the manager
                // checks whether it may be allowed.
                if(m_globalGameStats.m_inMultiplayerMode.Value == true)
                {
                    m_multiplayerManager.SetMultiplayerActive();
                }
                else
                {
                    m_multiplayerManager.CheckMultiplayerPermission();
                }
            }
            else //NO ES MULTIJUGADOR
            {
                // Story mode and m_pruebaControl levels have multiplayer disallowed and the
                // multiplayer flag cleared.
                m_multiplayerManager.m_multiplayerAllowed.Value = false;
                m_inMultiplayerMode.Value = false;
            }

            #region Fade De Pantalla
            m_cinematicAlphaCanvas.SetActive(true);
            // Starts the fade with the level's m_tiempoFadeAlComenzar, the same value a quarter of
            // which delays the music.
            m_cinematicAlphaCanvas.GetComponent<CinematicAlpha>().FadeScreen(false, m_levelData.m_tiempoFadeAlComenzar, 0f);
            #endregion Fade Inicio de Nivel

            //COMIENZO DE TEMPORIZADOR
            m_timerManager = GetComponent<TimerManager>();
            // The countdown starts from the level's m_tiempo.
            m_timerManager.InitializeTimer(m_levelData.m_tiempo);
            //FIN DE TEMPORIZADOR

            #region Comienzo de Nivel
            m_levelInitialized = true;
            #endregion Comienzo de Nivel

            #region STEAMSTATS
            //LOGRO DE DERROTAR MIL ENEMIGOS
            SteamUserStats.GetStat("LOGRO_ZOMBIES1000", out int numeroZombies);
            // Reads the stored Steam stat and reports it as progress toward 1000.
            SteamUserStats.IndicateAchievementProgress("LOGRO_ZOMBIES1000", (uint)numeroZombies, 1000);
            #endregion

            yield return null;
        }

        /// <summary>
        /// Uses m_eventManager and m_enemySpawner, so it must come after the delayed
        /// initialisation.
        /// </summary>
        public void AddPlayer2()
        {
            m_simplifiedControlActive_player2.Value = m_simplifiedControlOption.Value;

            // Created at the origin and then moved beside player 1.
            m_player2 = Instantiate(m_globalGameStats.m_player2Character, Vector3.zero, Quaternion.identity);

            // Player 2 is placed 1.5 units from player 1, toward x = 0. Player 1 at x = 3 puts
            // player 2 at 1.5; player 1 at x = -2 puts player 2 at -0.5. y is 0 and z is the
            // player depth.
            if(m_player1.transform.position.x >= 0.0f)
            {
                m_player2.transform.position = new Vector3(m_player1.transform.position.x - 1.5f, 0.0f, m_playerDistance.Value);
            }
            else
            {
                m_player2.transform.position = new Vector3(m_player1.transform.position.x + 1.5f, 0.0f, m_playerDistance.Value);
            }

            m_cameraMovement.m_player2Target = m_player2.transform;

            m_player2.GetComponent<PlayerMovement>().m_maxDistanceBetweenPlayers = m_levelData.m_maxDistanceBetweenPlayers;

            //Reftrenciar el otro jugador
            m_player2.GetComponent<PlayerMovement>().m_otherPlayer = m_player1.transform;
            // Each player's movement now refers to the other.
            m_player1.GetComponent<PlayerMovement>().m_otherPlayer = m_player2.transform;

            // Gives the event manager player 2's animator and state manager, to match player 1's.
            m_eventManager.m_player2Animator = m_player2.GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_eventManager.m_player2StateManager = m_player2.GetComponent<PlayerStateManager>();


            // Always passes false, without the boss or story checks used for player 1.
            m_player2.GetComponent<PlayerStateManager>().InitializePlayerState(false);

            if (m_levelData.m_nivelConViento == true)
            {
                m_player2.GetComponent<PlayerAnimationManager>().SetWindAnimator();
            }
            else
            {
                m_player2.GetComponent<PlayerAnimationManager>().SetDefaultAnimator();
            }

            m_player2.GetComponent<PlayerStateManager>().m_levelManager = this;

            // Each current enemy has SetPlayerTransform called on it after player 2 exists.
            for(int i = 0; i < m_enemySpawner.m_currentEnemies.Count; i++)
            {
                m_enemySpawner.m_currentEnemies[i].SetPlayerTransform();
            }

            if (m_player2InstantiationParticles != null)
            {
                // The join effect comes from the object pool, not from Instantiate.
                GameObject _effect = ObjectPoolingManager.Instance.GetObject(m_player2InstantiationParticles);
                _effect.transform.position = m_player2.transform.position;
            }
            if(m_levelInitialized)
            {
                AudioManager.Instance.PlayOneShot(this, m_player2InstantiationSound);
            }
        }

        /// <summary>
        /// Always returns player 1's transform, even when two players are in the level.
        /// </summary>
        public Transform GetPlayerTransform()
        {
            return m_player1.transform;
        }

        /// <summary>
        /// HUD death events are raised first, so they fire even when the level carries on.
        /// </summary>
        public void TryResetLevel(DieTypes dieType)
        {
            NotifyDeathsToHud();

            // The default branch covers every mode except ArcadeByLevel, Historia included, and
            // ends at GameOver. ArcadeByLevel goes back to the Loading scene.
            switch(m_globalGameStats.m_currentGameMode)
            {
                default:
                {
                    switch(dieType)
                    {
                            case DieTypes.ByHealth:
                            {
                                // Stops the timer on every health call, even when player 1 is
                                // still alive.
                                m_timerManager.m_canCountTime.Value = false;

                                // Ends only if player 1 is dead and player 2 is absent or dead.
                                // With two players where only player 1 is dead, nothing more
                                // happens beyond the timer stop and the HUD events.
                                if (m_player1.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
                                {
                                    #region Player 1 Dead
                                    if (m_player2 != null)
                                    {
                                        if (m_player2.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
                                        {                                            
                                            m_onPlayersDead.Raise();
                                            StartCoroutine(GoToGameOver(3.0f));
                                        }
                                    }
                                    else
                                    {
                                        m_onPlayersDead.Raise();
                                        StartCoroutine(GoToGameOver(3.0f));
                                    }
                                    #endregion Player 1 Dead
                                }
                                break;
                            }
                            case DieTypes.ByTime:
                            {
                                #region Time Out
                                // Both health flags are set so the players cannot take damage
                                // during the time-out wait.
                                m_player1.GetComponent<PlayerHealthManager>().m_invincible = true;
                                m_player1.GetComponent<PlayerHealthManager>().m_vulnerable = false;

                                if (m_player2 != null)
                                {
                                    m_player2.GetComponent<PlayerHealthManager>().m_invincible = true;
                                    m_player2.GetComponent<PlayerHealthManager>().m_vulnerable = false;
                                }
                                // The time-out waits 7 s before Game Over, against 3 s for a
                                // death.
                                StartCoroutine(GoToGameOver(7.0f));
                                #endregion Time Out
                                break;
                            }
                    }
                    break;
                }
                case GlobalGameStats.GameMode.ArcadeByLevel:
                {
                    switch (dieType)
                    {
                            case DieTypes.ByHealth:
                            {
                                #region Player1 die
                                // Same rules as the default branch's health case; only the
                                // destination differs.
                                m_timerManager.m_canCountTime.Value = false;

                                if (m_player1.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
                                {
                                    #region Player 1 Dead
                                    if (m_player2 != null)
                                    {
                                        if (m_player2.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
                                        {
                                            m_onPlayersDead.Raise();
                                            StartCoroutine(ReturnFromArcadeByLevelMode(3.0f));
                                        }
                                    }
                                    else
                                    {
                                        m_onPlayersDead.Raise();
                                        StartCoroutine(ReturnFromArcadeByLevelMode(3.0f));
                                    }
                                    #endregion Player 1 Dead
                                }
                                #endregion Player1 die
                                break;
                            }
                            case DieTypes.ByTime:
                            {
                                m_player1.GetComponent<PlayerHealthManager>().m_invincible = true;
                                m_player1.GetComponent<PlayerHealthManager>().m_vulnerable = false;

                                if (m_player2 != null)
                                {
                                    m_player2.GetComponent<PlayerHealthManager>().m_invincible = true;
                                    m_player2.GetComponent<PlayerHealthManager>().m_vulnerable = false;
                                }
                                // Time-out in this mode also waits 7 s.
                                StartCoroutine(ReturnFromArcadeByLevelMode(7.0f));
                                break;
                            }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Raises one event per dead player; player 2 is checked only if it exists.
        /// </summary>
        private void NotifyDeathsToHud()
        {
            if(m_player1.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
            {
                m_onPlayer1Death.Raise();
            }

            if (m_player2 != null && m_player2.GetComponent<PlayerHealthManager>().m_playerIsDead.Value == true)
            {
                m_onPlayer2Death.Raise();
            }
        }

        /// <summary>
        /// Stops the current track first, then restarts the level's own music and records it as
        /// current.
        /// </summary>
        public void PlayLevelMusic()
        {
            StopLevelMusic();

            m_currentBackgroundMusic = m_levelData.m_musicFile;
            AudioManager.Instance.Play(this, m_currentBackgroundMusic);
        }

        /// <summary>
        /// Same order as PlayLevelMusic, but with a caller-supplied track.
        /// </summary>
        public void PlayAlternativeLevelMusic(AudioData music)
        {
            StopLevelMusic();

            m_currentBackgroundMusic = music;
            AudioManager.Instance.Play(this, m_currentBackgroundMusic);
        }

        /// <summary>
        /// Does nothing when no music has been started.
        /// </summary>
        public void StopLevelMusic()
        {
            if (m_currentBackgroundMusic != null)
            {
                AudioManager.Instance.Stop(this, m_currentBackgroundMusic);
            }
        }

        /// <summary>
        /// Pausing is turned off before the wait, so the game cannot be paused during the delay.
        /// </summary>
        private IEnumerator GoToGameOver(float timeToWait)
        {
            m_eventManager.m_isPausedInGame = true;
            GetComponent<PauseManager>().m_pauseAllowed.Value = false;
            yield return new WaitForSeconds(timeToWait);
            // Loads the GameOver scene by name once the delay ends.
            SceneManager.LoadScene("GameOver");
            yield return null;
        }

        /// <summary>
        /// Same pause lock as GoToGameOver before the wait.
        /// </summary>
        private IEnumerator ReturnFromArcadeByLevelMode(float timeToWait)
        {
            m_eventManager.m_isPausedInGame = true;
            GetComponent<PauseManager>().m_pauseAllowed.Value = false;
            yield return new WaitForSeconds(timeToWait);
            // The next level is set to 0 before the Loading scene is loaded.
            m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 0;
            SceneManager.LoadScene("Loading");
        }

        /// <summary>
        /// Like PlayAlternativeLevelMusic, this stores newMusic as the current track, so
        /// StopLevelMusic will later stop this one.
        /// </summary>
        public void ChangeLevelMusic(AudioData newMusic)
        {
            AudioManager.Instance.Stop(this, m_currentBackgroundMusic);
            m_currentBackgroundMusic = newMusic;
            AudioManager.Instance.Play(this, m_currentBackgroundMusic);
        }
        #endregion METODOS
    }
}
