/*
 * Handles the "Granada" button. Each press raises m_playerShotGrenadeEvent. At the end of that
 * frame it checks ammo, the shared m_canShoot and m_canReact flags, that the player is alive and
 * that the aim point is far enough away. If all pass, it locks the player, turns them toward the
 * target and starts the "Granada" animation. ShootGrenade is a separate step that spends ammo,
 * refreshes the grenade UI and spawns the projectile and muzzle effect. Both steps read the aim
 * point from the shooting component's impact hit.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.VibrationManager;
using Rewired;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using PelvaNix.Scripts;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerHealthManager))]
    [RequireComponent(typeof(PlayerAnimationManager))]
    [RequireComponent(typeof(PlayerRotation))]
    [RequireComponent(typeof(PlayerShooting))]
    public class PlayerGrenadeShot : MonoBehaviour
    {
        /// <summary>
        /// StartGrenadeShoot only checks this ammo; ShootGrenade is where it is decremented.
        /// </summary>
        public Ammo m_grenadeAmmo;

        public IntReference m_initialGrenades;

        public BoolVariable m_canReact;
        public BoolVariable m_canShoot;

        public GameObject m_grenadeProjectile;
        public GameObject m_grenadeShotEffect;

        public AudioData m_grenadeShotAudioClip;

        public GameEvent m_playerShotGrenadeEvent;
        public GameEvent m_updateGrenadeUI;

        //Player settings
        private IntReference m_playerNumber;
        private Player m_playerInput;
        private CurrentPlayerAnimator m_currentAnimator;

        //Player Components
        private PlayerHealthManager m_playerHealthManager;
        private PlayerRotation m_playerRotation;
        private CurrentWeapon m_currentWeapon;

        private AudioSource m_audioSource;

        private CurrentShootImpactHit m_shootImpactHit;

        /// <summary>
        /// Shared with PlayerShooting; it is set true when a throw starts and reset to false in
        /// Awake.
        /// </summary>
        private BoolVariable m_playerIsShootingGrenade;

        void Awake()
        {
            InitializeGrenadeShot();
        }

        private void OnEnable()
        {
            InitInput();
        }

        private void OnDisable()
        {
            m_playerInput.RemoveInputEventDelegate(TryToShootGrenade);
        }

        private void InitInput()
        {
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);

            m_playerInput.AddInputEventDelegate(
                TryToShootGrenade,
                UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed,
                "Granada");
        }

        private void InitializeGrenadeShot()
        {
            m_playerNumber = GetComponent<PlayerStateManager>().m_playerNumber;

            m_currentAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;

            m_audioSource = GetComponent<AudioSource>();

            m_currentWeapon = GetComponent<PlayerShooting>().m_currentWeapon;
            m_shootImpactHit = GetComponent<PlayerShooting>().m_shootImpactHit;

            m_playerIsShootingGrenade = GetComponent<PlayerShooting>().m_playerIsShootingGrenade;

            m_playerHealthManager = GetComponent<PlayerHealthManager>();
            m_playerRotation = GetComponent<PlayerRotation>();

            m_playerIsShootingGrenade.Value = false;
        }

        /// <summary>
        /// Every press starts a coroutine, and all the checks happen inside it.
        /// </summary>
        public void TryToShootGrenade(InputActionEventData data)
        {
            StartCoroutine(StartGrenadeShoot());
        }

        /// <summary>
        /// Checks neither ammo nor flags itself, so it relies on a throw having already been
        /// started.
        /// </summary>
        public void ShootGrenade()
        {
            m_grenadeAmmo.RestAmmo();
            m_updateGrenadeUI.Raise(0, 0f, null, null);
            StartCoroutine(InstantiateGrenadeShoot());
        }

        IEnumerator StartGrenadeShoot()
        {
            // Raised on every press, before the checks and whether or not the throw goes ahead.
            m_playerShotGrenadeEvent.Raise(0, 0f, null, null);

            yield return new WaitForEndOfFrame();

            // The throw needs all of these. For example, an aim point 1 unit away is rejected.
            if (m_grenadeAmmo.CheckAmmo() && m_canShoot.Value && m_canReact.Value && !m_playerHealthManager.m_playerIsDead.Value && 
                Vector3.Distance(this.transform.position, m_shootImpactHit.Hit.point) > 1.25f)
            {
                // MakePlayerInvulnerable also cancels any running recovery, so the health manager
                // does not make the player vulnerable again by itself.
                m_playerHealthManager.MakePlayerInvulnerable();

                m_canReact.Value = false;
                m_canShoot.Value = false;

                m_playerRotation.SetGrenadeRotation(m_shootImpactHit.Hit.point);

                m_playerIsShootingGrenade.Value = true;

                m_currentAnimator.m_animator.SetTrigger("Granada");

                yield return null;
            }
        }

        IEnumerator InstantiateGrenadeShoot()
        {
            yield return new WaitForEndOfFrame();

            // Player number 0 uses the first controller's vibration; any other number uses the
            // second.
            if (m_playerNumber.Value < 1)
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.GranadaLanzamiento, PlayerVibration.Player1);
            else
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.GranadaLanzamiento, PlayerVibration.Player2);

            Vector3 shootPosition = m_currentWeapon.m_weapon.m_shootOrigin.position;

            GameObject instance = ObjectPoolingManager.Instance.GetObject(m_grenadeProjectile);

            instance.transform.position = shootPosition;
            instance.transform.rotation = Quaternion.identity;

            GrenadeProjectile projectile = instance.GetComponent<GrenadeProjectile>();

            Vector3 impactPoint = m_shootImpactHit.Hit.point;

            // Stops the target from lying behind the player on z. For example, a player at z=2
            // with a hit at z=-1 throws at z=2.
            if (impactPoint.z < transform.position.z)
            {
                impactPoint[2] = transform.position.z;
            }

            projectile.InitializeProjectile(impactPoint, true, true, false);
            // Tags the projectile with the thrower's player number.
            projectile.m_attackerId = m_playerNumber.Value;
            projectile.m_canHit = true;

            // Reuses the variable for the muzzle effect, which is placed at the same shoot origin.
            instance = ObjectPoolingManager.Instance.GetObject(m_grenadeShotEffect);

            instance.transform.position = shootPosition;
            instance.transform.rotation = Quaternion.identity;

            AudioManager.Instance.PlayOneShot(this, m_grenadeShotAudioClip);

            yield return null;
        }
    }
}
