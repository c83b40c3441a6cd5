/*
 * Turns Rewired Shoot button input into weapon fire and shared shooting flags for one player.
 * While the button is held and the game is unpaused, each frame sets the animator's Disparando
 * bool. When shooting is permitted and no weapon change is under way, it marks the player as
 * shooting, raises the start event once per burst and asks the current weapon to shoot. A button
 * release, or an outside call such as PlayerStateManager's, runs StopShooting. That clears the
 * flag and animation, stops the weapon, raises the stop event and eases the body back through
 * PlayerRotation.
 */
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Rewired;
using UnityEngine;
using GameEvent = PelvaNix.GameEvent;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerStateManager))]
    public class PlayerShooting : MonoBehaviour
    {
        public BoolVariable m_playerShootPermission;
        public BoolVariable m_playerIsShooting;
        public BoolVariable m_playerIsShootingGrenade;
        public BoolVariable m_playerIsChangingWeapon;
        /// <summary>
        /// PlayerRotation aims the body and chest at this hit point.
        /// </summary>
        public CurrentShootImpactHit m_shootImpactHit;
        public CurrentWeapon m_currentWeapon;
        public GameEvent m_playerStartedShooting;
        public GameEvent m_playerStopedShooting;

        private BoolVariable m_isPaused;
        private IntReference m_playerNumber;
        private Player m_playerInput;
        private CurrentPlayerAnimator m_currentAnimator;
        private bool m_debugStartedShooting;

        // Use this for initialization
        void Awake()
        {
            m_currentAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_playerNumber = GetComponent<PlayerStateManager>().m_playerNumber;
            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;
        }

        void OnEnable()
        {
            // Clears the shared flag so a stale true value can't stop OnShoot from raising the
            // start event.
            m_playerIsShooting.Value = false;
            InitInput();
        }

        void OnDisable()
        {
            // Unregisters the handlers added in InitInput so a disabled player ignores shoot
            // input.
            m_playerInput.RemoveInputEventDelegate(OnShoot);
            m_playerInput.RemoveInputEventDelegate(StopShoot);
        }

        private void InitInput()
        {
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);
            m_playerInput.AddInputEventDelegate(OnShoot, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Shoot");
            m_playerInput.AddInputEventDelegate(StopShoot, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Shoot");
        }

        void OnShoot(InputActionEventData data)
        {
            if (m_isPaused.Value)
            {
                return;
            }

            if (!m_debugStartedShooting)
            {
                m_debugStartedShooting = true;
            }


            m_currentAnimator.m_animator.SetBool("Disparando", true);

            // Without permission, or during a weapon change, the animation flag set just above is
            // cleared again in the same frame.
            if (m_playerShootPermission.Value && !m_playerIsChangingWeapon.Value)
            {
                // Raised only on the false-to-true transition, so once per held burst rather than
                // on every frame.
                if (!m_playerIsShooting.Value)
                {
                    m_playerIsShooting.Value = true;
                    m_playerStartedShooting.Raise();
                }

                if (m_currentWeapon.m_weapon != null)
                {
                    m_currentWeapon.m_weapon.Shoot();
                }
            }
            else
            {
                m_currentAnimator.m_animator.SetBool("Disparando", false);
            }
        }

        void StopShoot(InputActionEventData data)
        {
            // A release during pause is ignored, so the shooting flag and animation keep their
            // values until a later release or StopShooting call.
            if (m_isPaused.Value)
            {
                return;
            }

            if (m_debugStartedShooting)
            {
                m_debugStartedShooting = false;
            }

            StopShooting();
        }

        /// <summary>
        /// Función que detiene el disparo
        /// </summary>
        public void StopShooting()
        {
            m_playerIsShooting.Value = false;
            // Uses the current character animator, the same one that OnShoot sets.
            m_currentAnimator.m_animator.SetBool("Disparando", false);
            if (m_currentWeapon.m_weapon != null)
            {
                m_currentWeapon.m_weapon.StopShooting();
            }

            // Raised on every call, including when the player was not shooting.
            m_playerStopedShooting.Raise();

            // Eases the body back over 0.1 s only while shooting is permitted; SetSpecialState
            // clears the permission first to skip this.
            if (m_playerShootPermission.Value)
            {
                GetComponent<PlayerRotation>().SetDefaultRotation(0.1f);
            }
        }

        public void StopShootingVibrationEffects()
        {
            // Player number 0 maps to Player1, and any other number maps to Player2.
            if (m_playerNumber.Value < 1)
            {
                Singleton<VibrationManager>.Instance.StopLoopVibration(PlayerVibration.Player1);
            }
            else
            {
                Singleton<VibrationManager>.Instance.StopLoopVibration(PlayerVibration.Player2);
            }

            // Requires an equipped weapon, because there is no null check here.
            m_currentWeapon.m_weapon.m_isPlayingShootingVibrationEffects = false;
        }
    }
}
