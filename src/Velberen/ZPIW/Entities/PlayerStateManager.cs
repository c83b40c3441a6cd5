/*
 * Holds one player's identity, shared flags and current state, and switches the player between a
 * playable movement state and a restricted special state. InitializePlayerState caches sibling
 * components and the Rewired player; Update reads that player, so initialization must come first.
 * Each state change stores a PlayerState in the shared CurrentPlayerState and applies its
 * permissions at the end of the frame through a coroutine. An idle timer fires the AccionPuntual
 * animation trigger when dodge, shoot, grenade and movement input have all been idle for the
 * configured time. Event-driven activation and deactivation first wait a delay that does not count
 * paused time.
 */
using System.Collections;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using PelvaNix;
using Rewired;
using UnityEngine;
using EventData = Velberen.ZPIW.Data.EventData;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerAnimationManager))]
    [RequireComponent(typeof(PlayerHealthManager))]
    [RequireComponent(typeof(PlayerMovement))]
    public class PlayerStateManager : MonoBehaviour
    {
        /// <summary>
        /// Index into Rewired's player list, also used by PlayerShooting to pick the vibration
        /// channel.
        /// </summary>
        public IntReference m_playerNumber;
        public BoolVariable m_playerIsCaught;
        public BoolVariable m_inCinematicMode;
        public BoolVariable m_isPaused;
        public PlayableCharacterStats m_playableCharacterStats;
        public CurrentPlayerState m_currentPlayerState;
        public PlayerState m_movementState;
        public PlayerState m_specialState;
        public FloatReference m_timeToSpecialAnimation;

        /// <summary>
        /// Set in InitializePlayerState.
        /// </summary>
        [HideInInspector]
        public PlayerHealthManager m_playerHealthManager;
        [HideInInspector]
        public bool m_isBeingPersecuted;
        [HideInInspector]
        public LevelManager m_levelManager;
        
        Player m_playerInput;
        PlayerAnimationManager m_playerAnimationManager;
        PlayerCaught m_playerCaught;
        PlayerMovement m_playerMovement;
        PlayerShooting m_playerShooting;
        
        /// <summary>
        /// While true, SetCurrentState ignores requests; it is set at initialization and cleared by
        /// SetPlayableState or an activation event.
        /// </summary>
        bool m_initializeDeactivated;
        /// <summary>
        /// Idle-check timer; InitializePlayerState starts it at 2.5.
        /// </summary>
        float m_steep;

        // Use this for initialization
        void Awake()
        {
        }

        // Update is called once per frame
        void Update()
        {
            CheckSpecialAnimation();
        }

        /// <summary>
        /// Comprueba si el jugador ha dejado de moverse para lanzar la animación puntual
        /// </summary>
        private void CheckSpecialAnimation()
        {
            // The timer advances only while the game is unpaused and out of cinematic mode.
            if(!m_isPaused.Value && !m_inCinematicMode.Value)
            {
                m_steep += Time.deltaTime;

                // The check runs once per interval, not every frame. Example: with a threshold of
                // 5, the first check comes after 2.5 more unpaused seconds, then every 5 seconds.
                if (m_steep > m_timeToSpecialAnimation.Value)
                {
                    if (m_playerInput.GetButtonTimeUnpressed("Esquiva") >= m_timeToSpecialAnimation.Value
                        && m_playerInput.GetButtonTimeUnpressed("Shoot") >= m_timeToSpecialAnimation.Value 
                        && m_playerInput.GetButtonTimeUnpressed("Granada") >= m_timeToSpecialAnimation.Value
                        && m_playerInput.GetAxisRawTimeInactive("MovementRight") >= m_timeToSpecialAnimation.Value
                        && m_playerInput.GetAxisRawTimeInactive("MovementLeft") >= m_timeToSpecialAnimation.Value)
                    {
                        // Uses the Animator on this GameObject, not the current-player animator
                        // that the other components drive.
                        GetComponent<Animator>().SetTrigger("AccionPuntual");
                    }
                
                    // Reset whether or not the trigger fired, so the next check is a full interval
                    // away.
                    m_steep = 0;
                }
            }
        }

        /// <summary>
        /// Initializes the player state.
        /// </summary>
        /// <param name="deactivated">If set to <c>true</c> deactivated.</param>
        public void InitializePlayerState(bool deactivated)
        {
            m_playerHealthManager = GetComponent<PlayerHealthManager>();
            m_playerCaught = GetComponent<PlayerCaught>();
            m_playerAnimationManager = GetComponent<PlayerAnimationManager>();
            m_playerMovement = GetComponent<PlayerMovement>();
            m_playerShooting = GetComponent<PlayerShooting>();

            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);
            m_initializeDeactivated = deactivated;
            m_isBeingPersecuted = false;
            
            if(!deactivated)
            {
                SetPlayableState();
            }
            else
            {
                SetSpecialState();
            }
            
            // Starts partway into the interval so the first idle check comes sooner than later
            // ones.
            m_steep = 2.5f;
        }

        public void SetPlayableState()
        {
            m_initializeDeactivated = false;
            // Vulnerability is restored on both paths below.
            m_playerHealthManager.m_vulnerable = true;
            
            // A caught player gets its permissions from PlayerCaught; movement and the current
            // state are left untouched.
            if(!m_playerIsCaught.Value)
            {
                m_playerMovement.m_playerCanMove.Value = true;
                m_currentPlayerState.m_playerState = m_movementState;
                StartCoroutine(ApplyState());
            }
            else
            {
                m_playerCaught.SetPlayerCaughtPermissions();
            }
        }

        public void SetSpecialState()
        {          
            m_playerHealthManager.m_vulnerable = false;
            m_playerMovement.m_playerCanMove.Value = false;
            // Called directly because OnStopMovement ignores releases once movement is disabled.
            m_playerMovement.ResetMovementDirection();
            // Cleared before StopShooting so that call skips PlayerRotation's ease-back to the
            // default rotation.
            m_playerShooting.m_playerShootPermission.Value = false;
            m_playerShooting.StopShooting();
            
            if (m_playerAnimationManager.m_currentPlayerAnimator.m_animator != null)
            {
                m_playerAnimationManager.m_currentPlayerAnimator.m_animator.ResetTrigger("Reaccion");  //Por algun casual la reacción al golpe se queda activa
            }
            
            m_currentPlayerState.m_playerState = m_specialState;
            StartCoroutine(ApplyState());
        }

        public void SetCurrentState(PlayerState playerState)
        {
            // Ignored while the player was initialized deactivated, when the state is unchanged,
            // or during a cinematic.
            if (!m_initializeDeactivated && playerState != m_currentPlayerState.m_playerState && !m_inCinematicMode.Value)
            {
                m_currentPlayerState.m_playerState = playerState;
                StartCoroutine(ApplyState());
            }
        }

        IEnumerator ApplyState()
        {
            // Permissions are applied at the end of the frame, after the current frame's input
            // handlers and updates have run.
            yield return new WaitForEndOfFrame();
            m_currentPlayerState.m_playerState.ApplyStatePermissions();
            yield return null;
        }
        
        public void ChangePlayerStateByEvent(EventData.Accion accion, float demora = 0f)
        {
            if (accion == EventData.Accion.activar)
            {
                Debug.Log("Activar el jugador por evento");
                
                // Activation clears the flag at once, before the delay, so SetCurrentState accepts
                // changes while waiting; deactivation leaves the flag as it is.
                m_initializeDeactivated = false;
                StartCoroutine(ChangeStateByTime(accion, demora));
            }
            else
            {
                Debug.Log("Desactivar el jugador por evento");

                StartCoroutine(ChangeStateByTime(accion, demora));
            }
        }

        private IEnumerator ChangeStateByTime(EventData.Accion accion, float demora)
        {
            // Waits for the nested pause-aware timer to finish before switching state.
            yield return WaitForSecondsWithPause(demora);

            if (accion == EventData.Accion.activar)
            {
                SetPlayableState();
            }
            else
            {
                SetSpecialState();    
            }
            yield return null;
        }
        
        /// <summary>
        /// Espera un cierto tiempo, contabilizando las pausas
        /// </summary>
        /// <param name="time">Time.</param>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Temporizador con pausa
        /// </summary>
        /// <returns>The handler.</returns>
        /// <param name="time">Time.</param>
		public IEnumerator PauseRoutine(float time)
		{
			// Counts down only unpaused frames. Example: 1.0 s with a 0.3 s pause in between takes
			// about 1.3 s of real time; zero or negative time skips the loop but still waits for
			// the end of the frame.
			while (time > 0)
			{
                // Yields first and then subtracts, so each frame's own deltaTime is consumed.
                yield return null;
                if (!m_isPaused.Value)
                {
					time -= Time.deltaTime;
				}
			}

			yield return new WaitForEndOfFrame();
		}
    }
}
