/*
 * Handles a player being grabbed by enemies and breaking free. PlayerGetCaught locks movement,
 * shooting and reactions, records the captor in m_targetEnemy and, after a pause-aware delay, lets
 * the Shoot button start a break-free sequence through PlayerGetFree. Animation events dispatched
 * by PlayerAnimationManager then call SetMeleeProps and MeleeAttack, which hits every captor and
 * clears the caught state. Update releases the player directly once no captors remain outside a
 * sequence, and PlayerDamagedWhileCaught releases the player when hit.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Data;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent (typeof (PlayerHealthManager))]
    [RequireComponent (typeof (PlayerStateManager))]
    [RequireComponent (typeof (PlayerMovement))]
    [RequireComponent (typeof (PlayerEvasion))]
    [RequireComponent (typeof (PlayerShooting))]
    [RequireComponent (typeof (PlayerAnimationManager))]

    public class PlayerCaught : MonoBehaviour
    {
        public BoolVariable m_playerIsCaught;
        public BoolVariable m_inCinematicMode;
        public FloatReference m_rotationDuration;
        public GameObject m_normalProp; //No transportando a nadie
        public GameObject m_attackProp; //Transportando a alguien
        public GameObject m_meleeParticles;
        public Transform m_meleeParticlesOrigin;
        public BoolVariable m_isPaused;

        /// <summary>
        /// Hidden in the inspector because Awake takes it from PlayerEvasion.
        /// </summary>
        [HideInInspector] public BoolVariable m_canReact;

        IntReference m_playerNumber;
        Player m_playerInput;
        /// <summary>
        /// Every enemy currently holding the player; PlayerGetCaught adds without checking, so an
        /// enemy added twice appears twice.
        /// </summary>
        List<Transform> m_targetEnemy = new List<Transform> ();

        PlayerHealthManager m_playerHealthManager;
        PlayerRotation m_playerRotation;
        CurrentPlayerAnimator m_currentAnimator;
        AudioData m_caughtAudioClip;
        AudioData m_meleeAttackAudioClip;

        BoolVariable m_canEvade;
        BoolVariable m_canMove;
        BoolVariable m_canShoot;

        /// <summary>
        /// True from a Shoot press that starts breaking free until MeleeAttack,
        /// SetMeleeProps(false) or a full release; while true, new captures are refused and Update
        /// does not release directly.
        /// </summary>
        bool m_inGettingFreeSequence;
        /// <summary>
        /// Becomes true only after the delay given to PlayerGetCaught, and a Shoot press that
        /// starts breaking free sets it back to false.
        /// </summary>
        bool m_canGetFree;

        void Awake ()
        {
            // The permission flags changed later in this class are the ones read here from
            // PlayerEvasion, PlayerMovement and PlayerShooting.
            m_playerNumber = GetComponent<PlayerStateManager> ().m_playerNumber;
            m_isPaused = GetComponent<PlayerStateManager> ().m_isPaused;
            m_playerIsCaught.Value = false;
            m_canGetFree = false;
            m_currentAnimator = GetComponent<PlayerAnimationManager> ().m_currentPlayerAnimator;
            m_playerHealthManager = GetComponent<PlayerHealthManager> ();
            m_playerRotation = GetComponent<PlayerRotation> ();
            m_caughtAudioClip = GetComponent<PlayerStateManager> ().m_playableCharacterStats.m_caughtAudioClip;
            m_meleeAttackAudioClip = GetComponent<PlayerStateManager> ().m_playableCharacterStats.m_meleeAttackAudioClip;
            m_canReact = GetComponent<PlayerEvasion> ().m_canReact;
            m_canEvade = GetComponent<PlayerEvasion> ().m_canEvade;
            m_canMove = GetComponent<PlayerMovement> ().m_playerCanMove;
            m_canShoot = GetComponent<PlayerShooting> ().m_playerShootPermission;
            // Starts with the normal prop shown and evasion disabled.
            SetMeleeProps (false);
            InitInput ();
        }

        void Update ()
        {
            // Releases the player once every captor has been removed, for example by
            // PlayerGetFreeByEnemyDeath, as long as no break-free sequence or cinematic is
            // running.
            if (m_playerIsCaught.Value && !m_inCinematicMode.Value && !m_inGettingFreeSequence)
                if (m_targetEnemy.Count < 1)
                {
                    PlayerSetFreeState ();
                }
        }

        void OnEnable ()
        {
            // InitInput already registered the delegate in Awake, so removing it first keeps the
            // first OnEnable from adding it twice and Shoot from calling PlayerGetFree twice per
            // press.
            m_playerInput.RemoveInputEventDelegate (PlayerGetFree);
            m_playerInput.AddInputEventDelegate (PlayerGetFree, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Shoot");
        }

        void OnDisable ()
        {
            // The delegate is removed here and registered again in OnEnable, so Shoot reaches
            // PlayerGetFree again after the component is enabled.
            m_playerInput.RemoveInputEventDelegate (PlayerGetFree);
        }

        void InitInput ()
        {
            // m_playerNumber selects the Rewired player whose Shoot press calls PlayerGetFree.
            m_playerInput = ReInput.players.GetPlayer (m_playerNumber.Value);
            m_playerInput.AddInputEventDelegate (PlayerGetFree, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Shoot");
        }

        public bool PlayerGetCaught (Transform enemyTransform, float timeToWait)
        {
            // Returns true when the capture is accepted, including an extra captor on an already
            // caught player, and false while invulnerable, in a cinematic or breaking free.
            if (m_playerHealthManager.Vulnerable && !m_inCinematicMode.Value && !m_inGettingFreeSequence)
            {
                if (!m_playerIsCaught.Value)
                {
                    Debug.Log ("Jugador " + gameObject.name + " atrapado!!! Su captor es " + enemyTransform.name);
                    SetPlayerCaughtPermissions ();
                    AudioManager.Instance.Play (this, m_caughtAudioClip);
                    m_currentAnimator.m_animator.SetTrigger ("Forcejear");
                    m_currentAnimator.m_animator.SetBool ("Forcejeando", true);
                    m_targetEnemy.Add (enemyTransform);
                    // The direction ignores height so the player turns only around the vertical
                    // axis; an enemy at (3, 5, 4) seen from the origin gives (3, 0, 4).
                    Vector3 look = enemyTransform.position - transform.position;
                    look.y = 0;
                    transform.rotation = Quaternion.LookRotation (look, Vector3.up);
                    // The delay counts only unpaused seconds before Shoot can start breaking free,
                    // and extra captors do not restart it.
                    StartCoroutine (WaitToGetFreePermision (timeToWait));
                }
                else
                {
                    m_targetEnemy.Add (enemyTransform);
                }
                return true;
            }
            return false;
        }

        public void SetPlayerCaughtPermissions ()
        {
            // m_canEvade is left as it is here; MeleeAttack and SetMeleeProps change it.
            m_canReact.Value = false;
            m_playerIsCaught.Value = true;
            m_canMove.Value = false;
            m_canShoot.Value = false;
        }

        public void PlayerGetFree (InputActionEventData data)
        {
            if (m_playerIsCaught.Value && m_canGetFree && !m_isPaused.Value && !m_inCinematicMode.Value)
            {
                // Clearing m_canGetFree first lets one press start only one sequence.
                m_canGetFree = false;
                m_inGettingFreeSequence = true;
                for (int i = 0; i < m_targetEnemy.Count; i++)
                {
                    // Each remaining captor is pushed back and made immune; destroyed captors
                    // compare equal to null and are dropped from the list.
                    if (m_targetEnemy[i] != null)
                    {
                        m_targetEnemy[i].GetComponent<Enemy> ().m_animator.SetTrigger ("Pushed");
                        m_targetEnemy[i].GetComponent<Enemy> ().m_isInmune = true;
                    }
                    else
                    {
                        m_targetEnemy.Remove (m_targetEnemy[i]);
                    }
                }
                AudioManager.Instance.Play (this, m_meleeAttackAudioClip);
                m_playerRotation.SetDefaultRotation (m_rotationDuration.Value);
                m_currentAnimator.m_animator.SetTrigger ("Liberarse");
            }
        }

        /// <summary>
        /// Removes only the first matching entry; the release itself happens in Update once the
        /// list is empty.
        /// </summary>
        public void PlayerGetFreeByEnemyDeath (Transform enemyTransform)
        {
            m_targetEnemy.Remove (enemyTransform);
            Debug.Log ("Se quita de la lista de agarradores a " + enemyTransform.name + "; Quedan " + m_targetEnemy.Count);
            if (m_targetEnemy.Count > 0)
                return;
            Debug.Log ("Se libera al jugador al morir sus captores");

        }

        /// <summary>
        /// Direct release without a melee attack, reached from Update when the list has run empty;
        /// it replaces the list and plays the LiberarseDirecto trigger.
        /// </summary>
        void PlayerSetFreeState ()
        {
            m_playerIsCaught.Value = false;
            m_inGettingFreeSequence = false;
            m_canGetFree = false;
            m_targetEnemy = new List<Transform> ();
            m_playerRotation.SetDefaultRotation (m_rotationDuration.Value);
            m_currentAnimator.m_animator.SetTrigger ("LiberarseDirecto");
            m_currentAnimator.m_animator.SetBool ("Forcejeando", false);
        }

        public void MeleeAttack ()
        {
            // Walking backwards means removing entry i does not shift the entries not yet visited.
            for (int i = m_targetEnemy.Count - 1; i >= 0; i--)
            {
                if (m_targetEnemy[i] != null)
                {
                    m_targetEnemy[i].GetComponent<Enemy> ().MeleeAttack (m_playerNumber);
                    m_targetEnemy.Remove (m_targetEnemy[i]);
                }
                else
                {
                    m_targetEnemy.Remove (m_targetEnemy[i]);
                }
            }
            Debug.Log ("La lista de enemigos se queda a " + m_targetEnemy.Count + " tras el ataque de Melee");
            m_targetEnemy = new List<Transform> ();
            m_playerIsCaught.Value = false;
            m_inGettingFreeSequence = false;
            // Evasion becomes possible again after the attack, until SetMeleeProps(false) turns it
            // off.
            m_canEvade.Value = true;
            m_currentAnimator.m_animator.SetBool ("Forcejeando", false);
            if (m_meleeParticles != null)
            {
                // The particles come from the object pool and are only positioned here, at
                // m_meleeParticlesOrigin.
                GameObject particles = ObjectPoolingManager.Instance.GetObject (m_meleeParticles);
                particles.transform.position = m_meleeParticlesOrigin.position;
            }
        }

        /// <summary>
        /// Either prop may be unassigned. Passing false also ends a break-free sequence and
        /// disables evasion; the DisableMeleeProps animation event in PlayerAnimationManager calls
        /// this with false.
        /// </summary>
        public void SetMeleeProps (bool state)
        {
            if (m_attackProp != null)
            {
                m_attackProp.SetActive (state);
            }
            if (m_normalProp != null)
            {
                m_normalProp.SetActive (!state);
            }
            if (state == false)
            {
                m_inGettingFreeSequence = false;
                m_canEvade.Value = false;
            }
        }

        public void PlayerDamagedWhileCaught ()
        {
            SetMeleeProps (false);
            m_playerIsCaught.Value = false;
            m_inGettingFreeSequence = false;
            m_canGetFree = false;

            for (int i = 0; i < m_targetEnemy.Count; i++)
            {
                if (m_targetEnemy[i] != null)
                {
                    // Captors whose current behaviour has m_ignoraOtrosAgarradores set are left
                    // alone; the others get GoAway(true).
                    if (!m_targetEnemy[i].GetComponent<Enemy> ().m_currentBehaviour.m_ignoraOtrosAgarradores)
                    {
                        m_targetEnemy[i].GetComponent<Enemy> ().GoAway (true);
                    }
                }
                else
                {
                    m_targetEnemy.Remove (m_targetEnemy[i]);
                }
            }
            m_targetEnemy = new List<Transform> ();
            m_playerRotation.SetDefaultRotation (m_rotationDuration.Value);
            m_currentAnimator.m_animator.SetTrigger ("LiberarseDirecto");
            m_currentAnimator.m_animator.SetBool ("Forcejeando", false);
            Debug.Log ("Se libera al jugador al recibir daño mientras estaba atrapado");
        }

        /// <summary>
        /// Grants m_canGetFree after the given unpaused seconds.
        /// </summary>
        IEnumerator WaitToGetFreePermision (float time)
        {
            yield return WaitForSecondsWithPause (time);
            m_canGetFree = true;
            yield return null;
        }

        public Coroutine WaitForSecondsWithPause (float time)
        {
            return StartCoroutine (PauseRoutine (time));
        }

        /// <summary>
        /// Time drops only on unpaused frames, so 0.5 s at 60 fps unpaused takes about 30 frames.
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
