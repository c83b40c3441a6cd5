/*
 * Tracks a player's health and vulnerability on top of LivingEntity. TakeDamage accepts a hit only
 * when the player is vulnerable, not already in a damage state, alive and not in a cinematic. It
 * then lowers health, plays feedback and starts a recovery coroutine that restores vulnerability
 * after m_timeToRecover seconds of unpaused time. MakePlayerInvulnerable clears the recovering
 * flag, which stops that coroutine from restoring vulnerability. Die marks death, vibrates the
 * controller and asks the level manager to reset.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using System.Collections;
using UnityEngine;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;
using UnityEngine.Events;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerStateManager))]
    [RequireComponent(typeof(PlayerAnimationManager))]
    public class PlayerHealthManager : LivingEntity
    {
        public bool m_debug = false;

        public BoolVariable m_playerIsDead;
        public BoolVariable m_playerIsRecovering;
        public BoolVariable m_playerIsCaught;
        public BoolVariable m_canReact;

        private BoolVariable m_isPaused;
        private BoolVariable m_inCinematicMode;

        public IntReference m_playerCurrentHealth;
        public IntReference m_playerNumber;

        public FloatReference m_timeToRecover;

        public GameEvent m_playerDamagedEvent;
        public GameEvent m_playerAddHealthEvent;

        private CurrentPlayerAnimator m_currentAnimator;

        private PlayerCaught m_playerCaught;

        private AudioData m_playerDamageAudioClip;

        private bool m_inDamageState = false;

        void Awake()
        {
            InitializePlayerHealthManager();
        }

        private void OnDisable()
        {
            ResetMaterials();
        }

        private void InitializePlayerHealthManager()
        {
            // Runs first because IsDead is read on the next line.
            InitializeLivingEntity();

            m_playerIsDead.Value = IsDead;
            m_playerIsRecovering.Value = false;
            m_inDamageState = false;

            m_currentAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_inCinematicMode = GetComponent<PlayerAnimationManager>().m_inCinematicMode;

            m_playerDamageAudioClip = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_damageAudioClip;

            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;

            m_playerCaught = GetComponent<PlayerCaught>();

            InitializeMaterials();
            // The blink effect uses the same duration as the recovery period.
            InitializeBlinkEffect(m_timeToRecover.Value);

            m_playerAddHealthEvent.Raise(0, 0, null, null);
        }

        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
        {
            // m_inDamageState blocks further hits until MakeInvulnerableDuringTime finishes, even
            // if something else restores vulnerability sooner.
            if (m_vulnerable == true && !m_inDamageState && !m_isDead && !m_inCinematicMode.Value)
            {
                m_inDamageState = true;

                m_vulnerable = false;

                if (m_debug)
                    Debug.Log("<color=#FF994E>¡Jugador " + name + " recibe daño!</color>");

                m_canReact.Value = false;

                AudioManager.Instance.Play(this, m_playerDamageAudioClip);

                // Death is checked before the decrement. At 1 health a hit drops the player to 0
                // and they live; the next hit finds 0, calls Die, and still lowers the count to
                // -1. Invincibility skips both steps.
                if (m_playerCurrentHealth.Value < 1 && !m_invincible)
                    Die();

                if (!m_invincible)
                    m_playerCurrentHealth.Value--;

                // These steps still run after Die.
                m_playerDamagedEvent.Raise(0, 0, null, null);

                StartBlinking();
                MakePlayerRecover();

                m_playerCaught.SetMeleeProps(false);

                if (m_playerIsCaught.Value)
                    m_playerCaught.PlayerDamagedWhileCaught();

                // Clears any pending dodge trigger so that it does not fire after the damage
                // animation.
                m_currentAnimator.m_animator.ResetTrigger("Esquiva");

                m_currentAnimator.m_animator.SetTrigger("Danyo");
            }
        }

        public override void Die()
        {
            m_isDead = true;

            m_playerIsDead.Value = m_isDead;

            m_currentAnimator.m_animator.SetBool("Muerte", true);

            // Player number 0 uses the first controller's vibration; any other number uses the
            // second.
            if(m_playerNumber.Value < 1)
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.Muerte, PlayerVibration.Player1);
            else
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.Muerte, PlayerVibration.Player2);

            GetComponent<PlayerStateManager>().m_levelManager.TryResetLevel(LevelManager.DieTypes.ByHealth);
        }

        public void MakePlayerRecover()
        {
            StartCoroutine(MakeInvulnerableDuringTime(m_timeToRecover.Value));
        }

        public void MakePlayerInvulnerable()
        {
            if (m_playerIsRecovering.Value)
                m_playerIsRecovering.Value = false;

            m_vulnerable = false;
        }

        /// <summary>
        /// Example: with m_timeToRecover at 2, it waits 0.6 s, resets "Danyo", then waits 1.4 s. A
        /// time below 0.6 makes the second wait negative, so it ends at the end of the next frame.
        /// </summary>
        public IEnumerator MakeInvulnerableDuringTime(float time)
        {
            m_playerIsRecovering.Value = true;

            yield return WaitForSecondsWithPause(0.6f);

            m_currentAnimator.m_animator.ResetTrigger("Danyo");

            yield return WaitForSecondsWithPause(time - 0.6f);

            // Restores vulnerability only if recovery was not cancelled. After
            // MakePlayerInvulnerable runs, the player stays invulnerable until other code changes
            // m_vulnerable.
            if (m_playerIsRecovering.Value && !m_vulnerable)
            {
                m_playerIsRecovering.Value = false;
                m_vulnerable = true;
            }

            // Cleared in every case so that later hits can be accepted again.
            m_inDamageState = false;
        }

        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Subtracts time only on unpaused frames, then waits for the end of the frame; a zero or
        /// negative time skips the loop.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while(time > 0f)
            {
                yield return null;

                if(!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
