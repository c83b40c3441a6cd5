/*
 * Moves the player along the world X axis while the Rewired MovementRight or MovementLeft buttons
 * are held, and in multiplayer keeps the two players within a shared maximum distance. Input
 * handlers are registered on enable and removed on disable. On each pressed frame a handler
 * computes a candidate position from speed and frame time. It drops the step if the position would
 * leave the allowed range of a living partner; otherwise it applies the position and records it as
 * the last accepted one. Updating re-checks the gap every tick, snaps back to that last position
 * when it is too large, and publishes the current distance.
 */
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using Velberen.ZPIW.Data;
using Rewired;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Script que se encarga de movimiento
    /// </summary>
    [RequireComponent(typeof(PlayerStateManager))]
    [RequireComponent(typeof(PlayerAnimationManager))]
    public class PlayerMovement : CustomMonoBehaviour
    {
        /// <summary>
        /// Shared flags read and written through Value; PlayerRotation reads m_playerIsMoving to
        /// pick a chest offset, and PlayerStateManager writes m_playerCanMove.
        /// </summary>
        public BoolVariable m_isPaused;
        public BoolVariable m_simplifiedControlActive;
        public BoolVariable m_playerCanMove;
        public BoolVariable m_playerIsMoving;
        public BoolVariable m_playerIsShooting;
        public BoolVariable m_multiplayerEnabled;
        /// <summary>
        /// PlayerRotation reads this as the Z coordinate it restores after a timed rotation.
        /// </summary>
        public FloatVariable m_profundidadDelJugador;
        /// <summary>
        /// Written here in Awake, in Updating and on each accepted multiplayer step.
        /// </summary>
        public FloatVariable m_distanceBetweenPlayers;
        public FloatVariable m_maxDistanceBetweenPlayers;

        /// <summary>
        /// Assigned from outside; while it is null, every distance check and the published distance
        /// update are skipped.
        /// </summary>
        [HideInInspector] 
        public Transform m_otherPlayer;

        private Player m_playerInput;
        private CurrentPlayerAnimator m_currentAnimator;
        
        //References
        private IntReference m_playerNumber;
        /// <summary>
        /// Fetched lazily from m_otherPlayer the first time it is needed and not refreshed
        /// afterwards, even if m_otherPlayer changes.
        /// </summary>
        private PlayerHealthManager m_otherPlayerHealthManager;
        private FloatReference m_speed;
        
        private Rigidbody m_rigidBody;
        /// <summary>
        /// Last accepted position; CorrectPositionByDistance reverts to it when the players end up
        /// too far apart.
        /// </summary>
        private Vector3 m_lastPosition;

        // Use this for initialization
        void Awake()
        {
            m_rigidBody = GetComponent<Rigidbody>();
            // Replaces any inspector assignment with the PlayerStateManager's pause flag, so both
            // components share one variable.
            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;
            m_currentAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            // Units per second, because it is multiplied by Time.deltaTime when each step is
            // built.
            m_speed = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_movementSpeed;
            m_playerNumber = GetComponent<PlayerStateManager>().m_playerNumber;

            // Starts the shared distance at 0 before any Updating tick measures it.
            m_distanceBetweenPlayers.Value = 0;
        }

        void OnEnable()
        {
            base.OnEnable();
            // Depends on m_playerNumber, which Awake sets; Unity runs Awake before OnEnable.
            InitInput();
        }

        void OnDisable()
        {
            base.OnDisable();
            // Unregisters the handlers added in InitInput so a disabled player ignores movement
            // input.
            m_playerInput.RemoveInputEventDelegate(OnMovePlayerRight);
            m_playerInput.RemoveInputEventDelegate(OnMovePlayerLeft);
            m_playerInput.RemoveInputEventDelegate(OnStopMovement);
        }

        public override void Updating()
        {
            if (m_multiplayerEnabled.Value && m_otherPlayer != null)
            {
                if (m_otherPlayerHealthManager == null)
                {
                    m_otherPlayerHealthManager = m_otherPlayer.GetComponent<PlayerHealthManager>();
                }

                // While the partner is dead, no correction is applied and this player may move
                // freely, but the distance is still recorded below.
                if (!m_otherPlayerHealthManager.m_playerIsDead.Value)
                {
                    CorrectPositionByDistance();
                }

                // Becomes the revert target for the next tick; after a correction it equals the
                // position already stored.
                m_lastPosition = transform.position;
                m_distanceBetweenPlayers.Value = Vector3.Distance(transform.position, m_otherPlayer.position);
            }
        }

        private void CorrectPositionByDistance()
        {
            // Example: with a maximum of 10, a distance of 10.4 sends the player back to
            // m_lastPosition, while exactly 10 is kept.
            float distance = Vector3.Distance(transform.position, m_otherPlayer.position);
            if (distance > m_maxDistanceBetweenPlayers.Value)
            {
                transform.position = m_lastPosition;
                Debug.Log("Corrijo posicion de " + name);
            }
        }

        private void InitInput()
        {
            // The player number indexes Rewired's player list; ButtonPressed fires on every frame
            // a button is held, and ButtonJustReleased fires once on release of either direction.
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);
            m_playerInput.AddInputEventDelegate(OnMovePlayerRight, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "MovementRight");
            m_playerInput.AddInputEventDelegate(OnMovePlayerLeft, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "MovementLeft");
            m_playerInput.AddInputEventDelegate(OnStopMovement, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "MovementLeft");
            m_playerInput.AddInputEventDelegate(OnStopMovement, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "MovementRight");
        }

        void OnMovePlayerRight(InputActionEventData data)
        {
            // In simplified control, shooting freezes movement and zeroes the animation direction;
            // m_playerIsMoving is left unchanged here.
            if (m_simplifiedControlActive.Value && m_playerIsShooting.Value)
            {
                m_currentAnimator.m_animator.SetFloat("DireccionMovimiento", 0.0f);
            }
            else
            {
                if (m_playerCanMove.Value)
                {
                    m_playerIsMoving.Value = true;
                    m_currentAnimator.m_animator.SetFloat("DireccionMovimiento", 1.0f);
                    // Example: a speed of 5 and deltaTime 0.02 give a step of 0.1 units to the
                    // right.
                    Vector3 newPosition = transform.position + (m_speed.Value * Time.deltaTime * Vector3.right);

                    if (m_multiplayerEnabled.Value && m_otherPlayer != null)
                    {
                        if (m_otherPlayerHealthManager == null)
                        {
                            m_otherPlayerHealthManager = m_otherPlayer.GetComponent<PlayerHealthManager>();
                        }
                        
                        if (!m_otherPlayerHealthManager.m_playerIsDead.Value)
                        {
                            float distance = Vector3.Distance(newPosition, m_otherPlayer.position);
                        
                            // A step that would exceed the maximum is dropped whole rather than
                            // shortened, although the animator and moving flag were already set
                            // above.
                            if (distance <= m_maxDistanceBetweenPlayers.Value)
                            {
                                m_distanceBetweenPlayers.Value = distance;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                
                    MovePlayerToPosition(newPosition);
                }
            }
        }

        void OnMovePlayerLeft(InputActionEventData data)
        {
            if (m_simplifiedControlActive.Value && m_playerIsShooting.Value)
            {
                m_currentAnimator.m_animator.SetFloat("DireccionMovimiento", 0.0f);
            }
            else
            {
                if (m_playerCanMove.Value)
                {
                    m_playerIsMoving.Value = true;
                    m_currentAnimator.m_animator.SetFloat("DireccionMovimiento", -1.0f);
                    // Mirrors the right-hand handler with Vector3.left and an animation direction
                    // of -1.
                    Vector3 newPosition = transform.position + (m_speed.Value * Time.deltaTime * Vector3.left);

                    if (m_multiplayerEnabled.Value && m_otherPlayer != null)
                    {
                        if (m_otherPlayerHealthManager == null)
                        {
                            m_otherPlayerHealthManager = m_otherPlayer.GetComponent<PlayerHealthManager>();
                        }

                        if (!m_otherPlayerHealthManager.m_playerIsDead.Value)
                        {
                            float distance = Vector3.Distance(newPosition, m_otherPlayer.position);
                        
                            if (distance <= m_maxDistanceBetweenPlayers.Value)
                            {
                                m_distanceBetweenPlayers.Value = distance;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                
                    MovePlayerToPosition(newPosition);
                }
            }
        }

        void OnStopMovement(InputActionEventData data)
        {
            // Ignores releases while movement is disabled; SetSpecialState calls
            // ResetMovementDirection directly for that case.
            if (m_playerCanMove.Value)
            {
                ResetMovementDirection();
            }
        }

        void MovePlayerToPosition(Vector3 newPosition)
        {
            // Sets the transform directly and does not go through the Rigidbody.
            transform.position = newPosition;
            m_lastPosition = newPosition;
        }

        /// <summary>
        /// Función que permite resetear la dirección del movimiento
        /// </summary>
        public void ResetMovementDirection()
        {
            // The moving flag is cleared only when an animator is present.
            if (m_currentAnimator.m_animator != null)
            {
                m_currentAnimator.m_animator.SetFloat("DireccionMovimiento", 0.0f);
                m_playerIsMoving.Value = false;
            }
        }
    }
}
