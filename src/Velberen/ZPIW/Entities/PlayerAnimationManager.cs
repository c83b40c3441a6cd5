/*
 * Switches the player's Animator between two controllers, forwards trigger and bool parameters to
 * the Animator held in m_currentPlayerAnimator, and routes animation event strings to sibling
 * player components. One-off clips play through SimpleAnimation, which stays disabled except while
 * DoAnimation runs a clip with a cross-fade in and out. Those fades are timed by waits that stand
 * still while the player's pause flag is true.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using System.Collections;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent (typeof (SimpleAnimation))]
    [RequireComponent (typeof (PlayerStateManager))]
    public class PlayerAnimationManager : MonoBehaviour
    {
        /// <summary>
        /// SetTrigger, SetBoolActive, SetBoolInactive and PlayerCaught all act on the Animator
        /// stored here; SetAnimator points it at this object's Animator.
        /// </summary>
        public CurrentPlayerAnimator m_currentPlayerAnimator;
        public RuntimeAnimatorController m_playerAnimator;
        public RuntimeAnimatorController m_playerWindAnimator;
        public BoolVariable m_inCinematicMode;
        public BoolVariable m_isPaused;

        SimpleAnimation m_simpleAnimation;

        void Start ()
        {
            InitializeAnimator ();
        }

        void InitializeAnimator ()
        {
            m_simpleAnimation = GetComponent<SimpleAnimation> ();
            // Replaces the inspector value with the PlayerStateManager flag so the pause-aware
            // waits follow that flag.
            m_isPaused = GetComponent<PlayerStateManager> ().m_isPaused;
            // Kept off so the Animator drives the player until DoAnimation needs a one-off clip.
            m_simpleAnimation.enabled = false;
        }


        public void SetWindAnimator ()
        {
            SetAnimator (m_playerWindAnimator);
        }

        public void SetDefaultAnimator ()
        {
            SetAnimator (m_playerAnimator);
        }

        public void SetAnimator (RuntimeAnimatorController animator)
        {
            GetComponent<Animator> ().runtimeAnimatorController = animator;
            m_currentPlayerAnimator.m_animator = GetComponent<Animator> ();
        }

        public void SetSimpleAnimation (AnimationClip clip, float tiempoEntrada, float tiempoSalida)
        {
            StartCoroutine (DoAnimation (clip, tiempoEntrada, tiempoSalida));
        }

        /// <summary>
        /// Receives animation event strings; each known name calls a method on PlayerCaught,
        /// PlayerGrenadeShot or PlayerHealthManager on this object, and any other name only logs a
        /// warning.
        /// </summary>
        public void PlayerAnimationEventListener (string eventString)
        {
            switch (eventString)
            {
                case "EnableMeleeProps":
                    GetComponent<PlayerCaught> ().SetMeleeProps (true);
                    break;
                case "DisableMeleeProps":
                    GetComponent<PlayerCaught> ().SetMeleeProps (false);
                    break;
                case "MeleeAttack":
                    GetComponent<PlayerCaught> ().MeleeAttack ();
                    break;
                case "ShootGrenade":
                    GetComponent<PlayerGrenadeShot> ().ShootGrenade ();
                    break;
                case "MakePlayerVulnerable":
                    GetComponent<PlayerHealthManager> ().Vulnerable = true;
                    break;
                case "MakePlayerInvulnerable":
                    GetComponent<PlayerHealthManager> ().MakePlayerInvulnerable ();
                    break;
                default:
                    Debug.LogWarning ("No existe un caso para el Animation Event '" + eventString + "'");
                    break;
            }
        }

        // Métodos que se llaman en los Animators Completos
        public void SetTrigger (string parameter)
        {
            m_currentPlayerAnimator.m_animator.SetTrigger (parameter);
        }

        public void SetBoolActive (string parameter)
        {
            m_currentPlayerAnimator.m_animator.SetBool (parameter, true);
        }

        public void SetBoolInactive (string parameter)
        {
            m_currentPlayerAnimator.m_animator.SetBool (parameter, false);
        }

        /// <summary>
        /// Example: a 2 s clip with tiempoEntrada 0.25 and tiempoSalida 0.5 fades in over 0.25 s.
        /// After 1.5 unpaused seconds it fades to the "Default" state over 0.5 s, and 0.5 s later
        /// it stops and disables SimpleAnimation. With tiempoSalida 0 there is no fade-out and it
        /// stops right after the clip length.
        /// </summary>
        IEnumerator DoAnimation (AnimationClip clip, float tiempoEntrada, float tiempoSalida)
        {
            m_simpleAnimation.enabled = true;
            // Adding the clip under its own name lets CrossFade find it by that name.
            m_simpleAnimation.AddClip (clip, clip.name);
            m_simpleAnimation.CrossFade (clip.name, tiempoEntrada);
            yield return WaitForSecondsWithPause (clip.length - tiempoSalida);
            if (tiempoSalida > 0)
            {
                m_simpleAnimation.CrossFade ("Default", tiempoSalida);
            }
            yield return WaitForSecondsWithPause (tiempoSalida);
            m_simpleAnimation.Stop ();
            m_simpleAnimation.enabled = false;
            yield return null;
        }


        public Coroutine WaitForSecondsWithPause (float time)
        {
            return StartCoroutine (PauseRoutine (time));
        }

        /// <summary>
        /// Frame time is subtracted only while m_isPaused is false; a time of 0 or less ends after
        /// waiting for the end of the frame.
        /// </summary>
        public IEnumerator PauseRoutine (float time)
        {
            while (time > 0)
            {
                yield return null;
                if (!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }
            yield return new WaitForEndOfFrame ();
        }
    }
}
