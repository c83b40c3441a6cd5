/*
 * Turns the "Esquiva" button press into a dodge, which is either a normal dodge or a special dodge
 * toward a target transform set from outside through SetSpecialEvasion. The Rewired delegate
 * starts the Evade coroutine. That coroutine waits for the end of the frame and for any pause to
 * end, checks the shared m_canReact and m_canEvade flags, and then either evaluates the special
 * dodge or runs the normal one. Both dodge paths clear those flags, pick left or right from recent
 * movement input, drive the animator, play audio and place a pooled effect. m_lastDirection and
 * m_lastTimeEvaded carry each dodge into the next direction choice.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Rewired;
using System;
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;
using PelvaNix.Scripts;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Entities
{
    /* Script que gestiona los inputs del movimiento y las animaciones asociadas a este*/
    [RequireComponent(typeof(PlayerHealthManager))]
    [RequireComponent(typeof(PlayerStateManager))]
    [RequireComponent(typeof(PlayerAnimationManager))]
    [RequireComponent(typeof(PlayerRotation))]
    [RequireComponent(typeof(PlayerCaught))]
    public class PlayerEvasion : MonoBehaviour
    {
        /// <summary>
        /// When true, started dodges and failed special dodges are written to the console.
        /// </summary>
        public bool m_debug = false;

        [FoldoutGroup("Efectos visuales")]
        public GameObject m_rightEvasionEffect;
        [FoldoutGroup("Efectos visuales")]
        public GameObject m_leftEvasionEffect;
        [FoldoutGroup("Efectos visuales")]
        public GameObject m_specialLeftEvasionEffect;
        [FoldoutGroup("Efectos visuales")]
        public GameObject m_specialRightEvasionEffect;
        [FoldoutGroup("Efectos visuales")]
        public Vector3 m_effectPosition;
        [FoldoutGroup("Efectos visuales")]
        public Vector3 m_specialEffectPosition;
        [FoldoutGroup("Efectos visuales")]
        public Transform m_specialEvasionBone;

        /// <summary>
        /// Minimum absolute axis change per event for MakeEvasionTactile to count a swipe as a
        /// dodge.
        /// </summary>
        [FoldoutGroup("Mobile devices settings"), Range(0f, 1f)]
        public float m_evasionMinAxisDelta = 0.3f;

        /* Player settings */
        private Player m_playerInput;

        /* Player components */
        private PlayerHealthManager m_playerHealthManager;
        private PlayerCaught m_playerCaught;
        private PlayerRotation m_playerRotation;
        private PlayerShooting m_playerShooting;

        private CurrentPlayerAnimator m_currentAnimator;

        /// <summary>
        /// A dodge can start when either m_canReact or m_canEvade is true, and every dodge sets
        /// both to false.
        /// </summary>
        public BoolVariable m_canReact;
        public BoolVariable m_canEvade;
        /// <summary>
        /// Written through SetSpecialEvasion; Awake and OnEnable both leave it false.
        /// </summary>
        public BoolVariable m_canDoSpecialEvade;
        public BoolVariable m_isPaused;

        private AudioData m_evasionAudioClip;

        private Transform m_specialEvasionTarget;
        private IntReference m_playerNumber;

        /// <summary>
        /// Preset to -1 in Awake, so the first dodge goes left if no movement axis is active.
        /// </summary>
        private float m_lastDirection; //Left = -1; Right = 1
        /// <summary>
        /// Time.time of the last dodge; it stays 0 until the first one, and CheckEvasionDirection
        /// reads 0 as "never dodged".
        /// </summary>
        private float m_lastTimeEvaded;
        /// <summary>
        /// Armed by the first tactile event, so only a later event can trigger a dodge.
        /// </summary>
        private bool m_lastFrameTactileAxisActive;

        void Awake()
        {
            m_playerHealthManager = GetComponent<PlayerHealthManager>();
            m_playerCaught = GetComponent<PlayerCaught>();
            m_playerRotation = GetComponent<PlayerRotation>();
            m_playerShooting = GetComponent<PlayerShooting>();

            // These references are held by other components, so their values are shared with them
            // rather than owned here.
            m_currentAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_evasionAudioClip = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_evasionAudioClip;

            // Replaces the public m_isPaused with the state manager's variable, so any inspector
            // assignment is not used.
            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;

            m_lastDirection = -1f;

            // Read here, so InitInput depends on Awake having run, which Unity does before
            // OnEnable.
            m_playerNumber = GetComponent<PlayerStateManager>().m_playerNumber;

            m_canDoSpecialEvade.Value = false;
        }

        private void OnEnable()
        {
            InitInput();
            // Each enable starts with no special target and the special dodge turned off.
            SetSpecialEvasion(false, null);
        }

        private void OnDisable()
        {
            // Removes the same delegate that InitInput added, so a disabled object receives no
            // dodge presses.
            m_playerInput.RemoveInputEventDelegate(MakeEvasionInput);
        }

        private void InitInput()
        {
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);

            m_playerInput.AddInputEventDelegate(MakeEvasionInput, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Esquiva");
        }

        /// <summary>
        /// Stores the special dodge target and whether a special dodge is allowed; the checks only
        /// skip writes that would not change anything.
        /// </summary>
        public void SetSpecialEvasion(bool state, Transform princeTransform)
        {
            if (m_specialEvasionTarget != princeTransform)
            {
                m_specialEvasionTarget = princeTransform;
            }

            if (state != m_canDoSpecialEvade.Value)
            {
                m_canDoSpecialEvade.Value = state;
            }
        }

        public void MakeEvasionInput(InputActionEventData data)
        {
            // A press that arrives during a pause is dropped rather than queued.
            if(!m_isPaused.Value)
                StartCoroutine(Evade());
        }

        /// <summary>
        /// On a swipe, the first event after the axis goes idle only arms the flag, and a later
        /// event with an absolute delta above m_evasionMinAxisDelta starts Evade. With the default
        /// 0.3, a delta of -0.5 dodges and a delta of 0.2 does nothing.
        /// </summary>
        public void MakeEvasionTactile(InputActionEventData data)
        {
            if(!m_isPaused.Value)
            {
                if (Mathf.Abs(data.GetAxisDelta()) > m_evasionMinAxisDelta && m_lastFrameTactileAxisActive)
                    StartCoroutine(Evade());

                if (!m_lastFrameTactileAxisActive)
                    m_lastFrameTactileAxisActive = true;
            }
        }

        /// <summary>
        /// Disarms the swipe check, so the next swipe again needs a first arming event.
        /// </summary>
        private void OnLastFrameTactileAxisInactive(InputActionEventData data)
        {
            if (m_lastFrameTactileAxisActive)
                m_lastFrameTactileAxisActive = false;
        }

        /// <summary>
        /// Lets other code record a dodge time, which changes the next result of
        /// CheckEvasionDirection.
        /// </summary>
        public void SetLastTimeEvaded()
        {
            m_lastTimeEvaded = Time.time;
        }

        /// <summary>
        /// Returns -1 for left and 1 for right.
        /// </summary>
        private float CheckEvasionDirection()
        {
            // This is the "no dodge yet" case. If either movement axis has any active time, the
            // more recent axis wins; otherwise the stored m_lastDirection is kept.
            if (System.Math.Abs(m_lastTimeEvaded) < 0.001f)
            {
                if (m_playerInput.GetAxisRawTimeActive("MovementLeft") > 0.0f ||
                m_playerInput.GetAxisRawTimeActive("MovementRight") > 0.0f)
                {
                    return CheckLastDirectionPressed();
                }

                return m_lastDirection;
            }
            else if(Time.time - m_playerInput.GetAxisRawTimeInactive("MovementRight") < m_lastTimeEvaded 
                &&  Time.time - m_playerInput.GetAxisRawTimeInactive("MovementLeft") < m_lastTimeEvaded)
            {
                // Reached when each axis's release moment (Time.time minus its inactive time)
                // comes before the last dodge, so no movement ended since then, and the dodge
                // switches sides. Example: a left dodge at t=10 with both axes released at t=8
                // returns 1.
                return -m_lastDirection;
            }
            else
            {
                // Movement input ended after the last dodge, so the dodge follows the most recent
                // direction.
                return CheckLastDirectionPressed();
            }
        }

        /// <summary>
        /// The axis with the shorter inactive time was used more recently. Left wins only when it
        /// is strictly more recent, so a tie returns right (1).
        /// </summary>
        private float CheckLastDirectionPressed()
        {
            if (m_playerInput.GetAxisRawTimeInactive("MovementLeft") < 
                m_playerInput.GetAxisRawTimeInactive("MovementRight"))
            {
                return -1.0f;
            }
            else
            {
                return 1.0f;
            }
        }

        /// <summary>
        /// Each press starts its own instance of this coroutine.
        /// </summary>
        IEnumerator Evade()
        {
            // The checks below run at the end of the frame in which the press arrived.
            yield return new WaitForEndOfFrame();

            // A pause that begins in this window delays the dodge until it ends instead of
            // cancelling it.
            while (m_isPaused.Value)
                yield return null;

            // If both flags are false the player is busy, and the press is discarded.
            if (m_canReact.Value || m_canEvade.Value)
            {
                m_playerCaught.SetMeleeProps(false);

                if (m_canDoSpecialEvade.Value)
                {
                    // The bool is set before the evaluation, and EvaluateSpecialEvasion clears it
                    // on every path that falls back to NormalEvasion.
                    m_currentAnimator.m_animator.SetBool("EsquivaEspecial", true);
                    EvaluateSpecialEvasion();
                }
                else
                {
                    // Clears a leftover special flag so that the normal dodge does not play the
                    // special animation.
                    if (m_currentAnimator.m_animator.GetBool("EsquivaEspecial"))
                        m_currentAnimator.m_animator.SetBool("EsquivaEspecial", false);

                    NormalEvasion();
                }
            }
        }

        /// <summary>
        /// Runs the normal dodge, and also serves as the fallback when a special dodge fails.
        /// </summary>
        private void NormalEvasion()
        {
            m_canEvade.Value = false;
            m_canReact.Value = false;

            // On the fallback path m_canDoSpecialEvade is still true, so a mistimed special dodge
            // grants no invulnerability here.
            if (!m_canDoSpecialEvade.Value)
            {
                m_playerHealthManager.MakePlayerInvulnerable();
            }

            m_playerCaught.SetMeleeProps(false);

            // The direction is computed before m_lastDirection and m_lastTimeEvaded are
            // overwritten, because CheckEvasionDirection reads both.
            float direction = CheckEvasionDirection();

            m_lastDirection = direction;
            m_lastTimeEvaded = Time.time;

            m_currentAnimator.m_animator.SetFloat("DireccionEsquiva", direction);
            m_currentAnimator.m_animator.SetTrigger("Esquiva");
            m_currentAnimator.m_animator.SetTrigger("Reaccion");

            AudioManager.Instance.Play(this, m_evasionAudioClip);

            GameObject instance;

            if(direction > 0f)
            {
                // The effect is unparented while its scale is set. The negative x scale mirrors
                // the right effect.
                instance = ObjectPoolingManager.Instance.GetObject(m_rightEvasionEffect);
                instance.transform.SetParent(null);
                instance.transform.localScale = new Vector3(-0.63f, 0.63f, 0.63f);
            }
            else
            {
                instance = ObjectPoolingManager.Instance.GetObject(m_leftEvasionEffect);
                instance.transform.SetParent(null);
                instance.transform.localScale = new Vector3(0.63f, 0.63f, 0.63f);
            }

            // SetParent keeps world values by default, so the effect keeps that scale while
            // following the player at the local offset m_effectPosition.
            instance.transform.SetParent(transform);
            instance.transform.localPosition = m_effectPosition;

            // This message appears only when no special dodge was on offer.
            if (m_debug && !m_canDoSpecialEvade.Value)
                Debug.Log("<color=#C8C8FF>Jugador " + m_playerNumber.Value + " inicia con éxito una esquiva</color>");
        }

        /// <summary>
        /// Decides whether a special dodge happens. If there is no target, the gap is outside the
        /// window, or the player is moving the wrong way, it falls back to a normal dodge with the
        /// animator bool cleared.
        /// </summary>
        private void EvaluateSpecialEvasion()
        {
            if(m_specialEvasionTarget == null)
            {
                if(m_debug)
                    Debug.Log("<color=#C8C8FF>Jugador " + m_playerNumber.Value + " no tiene target de esquiva especial</color>");

                m_currentAnimator.m_animator.SetBool("EsquivaEspecial", false);
                NormalEvasion();

                return;
            }

            // Moves the target onto the player's y and z, so that only the x gap counts toward the
            // distance.
            Vector3 _princePos = new Vector3(m_specialEvasionTarget.position.x, transform.position.y, transform.position.z);

            float _distanceNow = Vector3.Distance(_princePos, transform.position);

            // Example: a target at x=10 and the player at x=5 give a distance of 5, which is
            // inside the 3.25 to 7.5 window. The dodge direction must then point at the target,
            // here right (>0).
            if (_distanceNow < 7.5f && _distanceNow > 3.25f)
            {
                float _movementDir = CheckEvasionDirection();

                if ((_princePos.x > transform.position.x && _movementDir > 0f) 
                    || (_princePos.x < transform.position.x && _movementDir < 0f))
                {
                    DoSpecialEvasion();
                    return;
                }
            }

            if (m_debug)
                Debug.Log("<color=#FFBF9D>Jugador " + m_playerNumber.Value + " no ha hecho el timming correctamente</color>");

            m_currentAnimator.m_animator.SetBool("EsquivaEspecial", false);
            NormalEvasion();
        }

        /// <summary>
        /// Works like NormalEvasion, but it always grants invulnerability and attaches a different
        /// effect to a bone.
        /// </summary>
        private void DoSpecialEvasion()
        {
            m_canEvade.Value = false;
            m_canReact.Value = false;

            m_playerHealthManager.MakePlayerInvulnerable();

            m_playerCaught.SetMeleeProps(false);
            float direction = CheckEvasionDirection();

            m_lastDirection = direction;
            m_lastTimeEvaded = Time.time;

            m_currentAnimator.m_animator.SetFloat("DireccionEsquiva", direction);
            m_currentAnimator.m_animator.SetTrigger("Esquiva");
            m_currentAnimator.m_animator.SetTrigger("Reaccion");

            AudioManager.Instance.Play(this, m_evasionAudioClip);

            GameObject instance;

            if(direction > 0f)
            {
                instance = ObjectPoolingManager.Instance.GetObject(m_specialRightEvasionEffect);
                instance.transform.SetParent(null);
                instance.transform.localScale = Vector3.one;
            }
            else
            {
                instance = ObjectPoolingManager.Instance.GetObject(m_specialLeftEvasionEffect);
                instance.transform.SetParent(null);
                instance.transform.localScale = Vector3.one;
            }

            // The effect follows the first child of m_specialEvasionBone. Rotation and position
            // are then set in world space, at the bone position plus m_specialEffectPosition.
            instance.transform.SetParent(m_specialEvasionBone.GetChild(0));

            instance.transform.rotation = Quaternion.identity;

            instance.transform.position = m_specialEvasionBone.position + m_specialEffectPosition;

            if (m_debug)
                Debug.Log("<color=#C8C8FF>Jugador " + m_playerNumber.Value + " inicia con éxito una esquiva especial</color>");
        }

        /// <summary>
        /// Returns the started coroutine so that a caller can yield on it.
        /// </summary>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Subtracts time only on frames when m_isPaused is false, so a pause lengthens the wait. A
        /// zero or negative time skips the loop and only waits for the end of the frame.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while (time > 0f)
            {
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
