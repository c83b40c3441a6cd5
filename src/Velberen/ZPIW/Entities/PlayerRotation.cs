/*
 * Turns the player body and chest toward the current shot impact point while shooting is
 * permitted, aims the chest at a stored grenade point during a grenade throw, and eases the body
 * back to identity when shooting stops. Awake collects shared flags from PlayerShooting,
 * PlayerMovement and PlayerStateManager, along with per-character chest offsets. It also computes
 * a correction for a chest bone whose axes don't match the body's. LateUpdate runs after animation
 * has posed the skeleton. There the body gets a yaw that is clamped beyond a dead zone, and the
 * chest is aimed with an offset that depends on movement.
 */
using System.Collections;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerStateManager))]
    [RequireComponent(typeof(PlayerAnimationManager))]
    [RequireComponent(typeof(PlayerShooting))]
    [RequireComponent(typeof(PlayerMovement))]
    public class PlayerRotation : MonoBehaviour
    {
        /// <summary>
        /// Chest bone; InitializePlayerRotation reads it without a null check, so it must be
        /// assigned before Awake.
        /// </summary>
        public Transform m_playerChest;
        /// <summary>
        /// Angles in degrees: below the minimum the body faces straight ahead, and above the
        /// maximum the yaw stops growing.
        /// </summary>
        public FloatReference m_minTurningAngle;
        public FloatReference m_maxTurningAngle;
        public BoolVariable m_isPaused;
        /// <summary>
        /// Stored by SetGrenadeRotation and aimed at by RotateToGrenadeShoot.
        /// </summary>
        [HideInInspector] public Vector3 m_lastGrenadeShotPoint;
        /// <summary>
        /// Replaced in Awake by PlayerShooting's flag, so both components share it.
        /// </summary>
        [HideInInspector] public BoolVariable m_playerIsShootingGrenade;

        private Vector3Reference m_staticChestAngleOffset;
        private Vector3Reference m_movementLeftChestAngleOffset;
        private Vector3Reference m_movementRightChestAngleOffset;
        private CurrentPlayerAnimator m_currentPlayerAnimator;
        private CurrentShootImpactHit m_shootImpactHit;
        private BoolVariable m_playerIsShooting;
        private BoolVariable m_playerShootPermission;
        private BoolVariable m_playerIsMoving;
        private FloatVariable m_profundidadDelJugador;

        private Rigidbody m_rigidbody;
        /// <summary>
        /// Remains identity unless Awake finds that the chest bone's axes differ from the body's.
        /// </summary>
        private Quaternion m_chestOffsetRotation = Quaternion.identity;
        private Quaternion m_lastDirectionRotation = Quaternion.identity;
        private Quaternion m_defaultRotation;
        private Vector3 m_lastGrenadeChestDirection;
        private bool m_canLookAtTarget;

        private void Awake()
        {
            InitializePlayerRotation();
        }

        private void LateUpdate()
        {
            // Shooting aims only when it is also permitted; grenade aiming below runs only while
            // regular shooting is not permitted.
            if (m_playerIsShooting.Value && m_playerShootPermission.Value)
            {
                RotateLookingToTarget();
                RotateChest();
            }

            if (m_playerIsShootingGrenade.Value && !m_playerShootPermission.Value)
            {
                RotateToGrenadeShoot();
            }
        }

        private void InitializePlayerRotation()
        {
            m_rigidbody = GetComponent<Rigidbody>();

            m_shootImpactHit = GetComponent<PlayerShooting>().m_shootImpactHit;
            m_playerIsShooting = GetComponent<PlayerShooting>().m_playerIsShooting;
            m_playerIsShootingGrenade = GetComponent<PlayerShooting>().m_playerIsShootingGrenade;
            m_playerShootPermission = GetComponent<PlayerShooting>().m_playerShootPermission;
            m_playerIsMoving = GetComponent<PlayerMovement>().m_playerIsMoving;
            m_profundidadDelJugador = GetComponent<PlayerMovement>().m_profundidadDelJugador;
            m_currentPlayerAnimator = GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
            m_staticChestAngleOffset = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_staticChestAngleOffset;
            m_movementLeftChestAngleOffset = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_movementLeftChestAngleOffset;
            m_movementRightChestAngleOffset = GetComponent<PlayerStateManager>().m_playableCharacterStats.m_movementRightChestAngleOffset;
            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;
            // Target rotation used by SetDefaultRotation.
            m_defaultRotation = Quaternion.identity;

            Vector3 chestForward = GetLocalDirection(m_playerChest.forward);
            Vector3 chestUp = GetLocalDirection(m_playerChest.up);

            // After snapping, a chest facing the body's forward reads (0,0,1) forward and (0,1,0)
            // up and needs no correction; a forward of (1,0,0), or a kept component such as 0.95,
            // triggers one.
            if (chestForward.z < 1 || chestUp.y < 1)
            {
                // Maps the chest axes onto the body axes; the inverse is applied last in
                // RotateChest to cancel the bone's built-in tilt.
                Quaternion chestRotation = Quaternion.FromToRotation(chestForward, transform.forward) * Quaternion.FromToRotation(chestUp, transform.up);
                m_chestOffsetRotation = Quaternion.Inverse(chestRotation);
            }
        }

        private Vector3 GetLocalDirection(Vector3 direction)
        {
            // Zeroes each local component whose magnitude is below 0.9 without renormalizing, e.g.
            // (0.1, 0.05, 0.99) becomes (0, 0, 0.99).
            Vector3 localDirection = transform.InverseTransformDirection(direction);

            for (var i = 0; i < 3; i++)
            {
                if (Mathf.Abs(localDirection[i]) < 0.9f)
                {
                    localDirection[i] = 0;
                }
            }

            return localDirection;
        }

        public void SetDefaultRotation(float duration)
        {
            // With a duration of 0 the rotation snaps at the end of the frame; otherwise it eases
            // and can be cut short by renewed shooting.
            StartCoroutine(RotateTo(m_defaultRotation, duration));
        }

        public void SetGrenadeRotation(Vector3 lastGrenadeShotPoint)
        {
            // Turns the body toward the current shot impact point, not toward the grenade point,
            // which is only stored here.
            RotateLookingToTarget();
            m_lastGrenadeShotPoint = lastGrenadeShotPoint;
        }

        public bool CanLookAtTarget
        {
            get { return m_canLookAtTarget; }
            set { m_canLookAtTarget = value; }
        }

        /// <summary>
        /// Rotacion para mirar al objetivo platino
        /// </summary>
        public void RotateLookingToTarget()
        {
            //Obtengo el vector de movimiento entre el player y el objetivo 
            Vector3 targetDir = m_shootImpactHit.Hit.point - transform.position;
            // Flattening makes the angle below pure yaw; Vector3.Angle is unsigned (0 to 180), so
            // the side is recovered later from targetDir.x.
            targetDir.y = 0;

            //Obtengo el angulo en el que esta el objetivo entre adelante y la direccion del objetivo
            float angle = Vector3.Angle(Vector3.forward, targetDir);

            //Si Mouse respecto jugador es igual a centro == Rotacion es igual a 0
            //Si Mouse respecto al jugador > angulo de giro minimo
            if (angle > m_minTurningAngle.Value)
            {
                //Giro de Cuerpo
                RotateBodyByAngleDifference(targetDir.x, angle);
            }
            else
            {
                // Inside the dead zone the body snaps straight to world forward.
                transform.rotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Rotation to a grenade shoot.
        /// </summary>
        public void RotateToGrenadeShoot()
        {
            m_lastGrenadeChestDirection = m_lastGrenadeShotPoint - m_playerChest.position;

            // Flooring Z at 0.5 keeps the chest from turning backwards, e.g. (3, 1, -2) becomes
            // (3, 1, 0.5).
            if (m_lastGrenadeChestDirection.z < 0.5)
            {
                m_lastGrenadeChestDirection[2] = 0.5f;
            }

            // The product is applied to the chest's current world rotation, which LateUpdate sees
            // after the animator has posed it for this frame.
            m_playerChest.rotation = Quaternion.Inverse(transform.rotation) * Quaternion.LookRotation(m_lastGrenadeChestDirection, Vector3.up) *
                                     m_playerChest.rotation;
        }

        private void RotateChest()
        {
            if (m_playerChest)
            {
                Vector3 angleOffset;

                if (m_playerIsMoving.Value)
                {
                    // Reads the direction PlayerMovement writes to the animator: negative means
                    // left, and zero or positive uses the right-hand offset.
                    if (m_currentPlayerAnimator.m_animator.GetFloat("DireccionMovimiento") < 0)
                    {
                        angleOffset = m_movementLeftChestAngleOffset.Value;
                    }
                    else
                    {
                        angleOffset = m_movementRightChestAngleOffset.Value;
                    }
                }
                else
                {
                    angleOffset = m_staticChestAngleOffset.Value;
                }

                Vector3 chestDirection = m_shootImpactHit.Hit.point - m_playerChest.position;

                // Same 0.5 Z floor as the grenade aim, so the chest stays turned forward.
                if(chestDirection.z < 0.5)
                {
                    chestDirection[2] = 0.5f;
                }

                Quaternion toRotation = Quaternion.LookRotation(chestDirection, Vector3.up);
                m_lastDirectionRotation = toRotation;
                // Order matters: the look rotation comes first, then the per-character Euler
                // offset, then the bone-axis correction from Awake.
                m_playerChest.rotation = m_lastDirectionRotation * Quaternion.Euler(angleOffset) * m_chestOffsetRotation;
            }
        }

        private void RotateBodyByAngleDifference(float targetHorizontal, float angle)
        {
            // Example with a minimum of 10 and a maximum of 60: an angle of 80 clamps to 60,
            // giving a yaw of 50, or -50 when the target lies to the left; an angle of 30 gives
            // 20.
            if (angle > m_maxTurningAngle.Value)
            {
                angle = m_maxTurningAngle.Value;
            }

            // Subtracting the minimum makes the yaw start at 0 at the edge of the dead zone, so
            // the body doesn't jump when it begins to turn.
            float overAngle = angle - m_minTurningAngle.Value;

            if (targetHorizontal < 0)
            {
                overAngle *= -1;
            }

            transform.rotation = Quaternion.Euler(0, overAngle, 0);
        }

        private IEnumerator RotateTo(Quaternion rotation, float duration)
        {
            if (duration == 0)
            {
                yield return new WaitForEndOfFrame();

                transform.rotation = rotation;
                yield return null;
            }
            else
            {
                // Sums unpaused frame time; the Slerp starts from the current rotation each frame,
                // so it closes in faster than linearly, and Unity clamps a fraction above 1.
                float steep = 0;

                while (steep < duration)
                {
                    yield return new WaitForEndOfFrame();

                    if (!m_isPaused.Value)
                    {
                        // Renewed shooting or a grenade throw ends the easing at once, leaving the
                        // rotation wherever it has reached.
                        if ( (m_playerIsShooting.Value && m_playerShootPermission.Value) || m_playerIsShootingGrenade.Value)
                        {
                            steep = duration;
                        }
                        else
                        {
                            steep += Time.deltaTime;
                            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, steep / duration);
                        }
                    }
                }
            }

            // Runs on every path, including an early exit: it keeps X, forces Y to 0 and sets Z to
            // the shared player depth.
            transform.position = Vector3.right * transform.position.x + Vector3.forward * m_profundidadDelJugador.Value;
            yield return null;
        }
    }
}
