/*
 * Drives a flying enemy through a series of charge attacks against the player. InitializeState
 * fills the attack count and fixes the flying height. UpdateState sends the first charge straight
 * at the player. Each later charge starts from a fixed flying point and an elliptical orbit that
 * lasts until the player is within attack distance. CrowAttack starts a charge, and its coroutine
 * applies the hit after a delay, resets the orbit and calls GoAway once no attacks remain; all
 * per-frame progress lives on the Enemy, not on this asset.
 */
using System.Collections;
using Velberen.Plugins.Utils;
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Cuervo")]
    public class CuervoEnemyState : EnemyState
    {
        /// <summary>
        /// Limits which colliders the hit sphere in CrowAttackCoroutine can find, and so what can
        /// take damage.
        /// </summary>
        public LayerMask m_layerMask;
        
        /// <summary>
        /// Start of the orbit: at angle 0 the orbit formula in UpdateState gives x 0 and z 6 + 6 =
        /// 12, which is this point, so a crow that reaches it switches to orbiting without a jump.
        /// </summary>
        private Vector3 m_flyingPoint = new Vector3(0, 0, 12.0f);
        /// <summary>
        /// Half-width of the orbit along x.
        /// </summary>
        private float m_flyingHorizontalRadius = 5.0f;
        /// <summary>
        /// Half-depth of the orbit along z; it also moves the orbit's centre to z 6, so the orbit
        /// spans z 0 to 12.
        /// </summary>
        private float m_flyingVerticalRadius = 6.0f;

        public override void InitializeState(Enemy enemy)
        {
            if (enemy.m_debug)
            {
                Debug.Log($"{enemy.name} inicializa la IA para cuervos");
            }

            // A full count means no attack has been made yet, and UpdateState uses that to choose
            // the direct first charge.
            enemy.m_currentProjectileAmmo = enemy.m_currentBehaviour.m_numeroDeAtaques;
            // The frame value is divided by 60 and doubled to give the sound delay, so 30 gives
            // 1.0.
            enemy.m_currentBehaviour.m_frameToPlaySound =
                enemy.m_currentBehaviour.m_frameSonidoGolpear / 60.0f * 2.0f;

            enemy.m_currentTrajectoryAngle = 0.0f;
            enemy.m_isCharging = false;
            enemy.m_canCharge = false;
            enemy.m_canAttack = false;
            enemy.m_mirarEnDireccion = true;

            enemy.m_animator.SetBool("IsParado", false);
            enemy.m_animator.SetBool("IsRunning", true);

            // The sign mirrors the orbit in x.
            if (Random.value > 0.5f)
            {
                enemy.m_currentTrajectoryDirection = 1;
            }
            else
            {
                enemy.m_currentTrajectoryDirection = -1;
            }

            // The crow flies at a fixed height, and every distance check adds m_altura to the
            // player's position to match it.
            enemy.transform.position = new Vector3(enemy.transform.position.x,
                enemy.m_currentBehaviour.m_altura, enemy.transform.position.z);
            enemy.m_initialPosition = enemy.transform.position;
            // Only x and z of m_flyingPoint are used; y comes from m_altura.
            enemy.m_currentBehaviour.m_currentFlyingPoint = new Vector3(m_flyingPoint.x,
                enemy.m_currentBehaviour.m_altura, m_flyingPoint.z);
        }

        public override void ResumeState(Enemy enemy)
        {
        }

        /// <summary>
        /// Starts one charge: it uses up an attack and blocks new decisions in UpdateState through
        /// m_isCharging and m_canCharge. CrowAttackCoroutine handles the timing of the hit.
        /// </summary>
        private void CrowAttack(Enemy enemy)
        {
            enemy.m_isCharging = true;
            enemy.m_canCharge = false;
            enemy.m_currentProjectileAmmo -= 1;
            enemy.m_mirarEnDireccion = false;

            enemy.m_animator.SetTrigger("Charge");
            if (enemy.m_currentBehaviour.m_particlesAtAttack != null)
            {
                // The pooled particles are parented at zero local offset, so they follow the crow
                // during the charge.
                GameObject go = ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesAtAttack);
                go.transform.SetParent(enemy.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }

            AudioManager.Instance.PlayDelayed(this, enemy.m_currentBehaviour.m_soundAtAttack,
                enemy.m_currentBehaviour.m_frameToPlaySound);
            enemy.StartCoroutine(CrowAttackCoroutine(enemy));
        }

        public override void UpdateState(Enemy enemy)
        {
            // While going away, only the last branch runs; while charging nothing moves here, and
            // only the coroutine advances the attack.
            if (!enemy.m_isGoingAway)
            {
                if (!enemy.m_isCharging)
                {
                    // Determine if has to throw projectiles or charge at player:
                    // le quedan balas
                    if (enemy.m_currentProjectileAmmo != enemy.m_currentBehaviour.m_numeroDeAtaques)
                    {
                        // At least one attack has been made. Without m_canCharge the crow first
                        // returns to the flying point; with it, it orbits until close enough.
                        if (enemy.m_canCharge)
                        {
                            // But hasn't reached him yet
                            if (Vector3.Distance(enemy.m_transform.position,
                                enemy.m_mainPlayerTransform.position + Vector3.up * enemy.m_currentBehaviour.m_altura) >
                                enemy.m_currentBehaviour.m_distanciaParaAtacar)
                            {
                                // The angle grows by a quarter of the speed per second: with speed
                                // 4 that is 1 radian per second, about 6.3 seconds per loop.
                                enemy.m_currentTrajectoryAngle +=
                                    enemy.m_currentIaData.m_speed * 0.25f * Time.deltaTime;
                                // Position is set rather than moved: x = sin(angle)·5·direction, z
                                // = cos(angle)·6 + 6; at angle π/2 with direction 1 this is x 5, z
                                // 6.
                                enemy.m_transform.position = new Vector3(
                                    Mathf.Sin(enemy.m_currentTrajectoryAngle) * m_flyingHorizontalRadius *
                                    enemy.m_currentTrajectoryDirection, enemy.m_currentBehaviour.m_altura,
                                    Mathf.Cos(enemy.m_currentTrajectoryAngle) * m_flyingVerticalRadius +
                                    m_flyingVerticalRadius);
                            }
                            else
                            {
                                CrowAttack(enemy);
                            }
                        }
                        else
                        {
                            // Arrival is accepted within 0.1 units, after which the orbit takes
                            // over from angle 0.
                            enemy.m_transform.position +=
                                (enemy.m_currentBehaviour.m_currentFlyingPoint - enemy.m_transform.position).normalized *
                                enemy.m_currentIaData.m_speed * Time.deltaTime;

                            if (Vector3.Distance(enemy.m_transform.position,
                                enemy.m_currentBehaviour.m_currentFlyingPoint) < 0.1f)
                            {
                                enemy.m_canCharge = true;
                                enemy.m_animator.SetBool("IsRunning", true);
                            }
                        }
                    }
                    else
                    {
                        // Run forwards 
                        enemy.m_transform.position +=
                            (enemy.m_mainPlayerTransform.position + (Vector3.up * enemy.m_currentBehaviour.m_altura) -
                             enemy.m_transform.position).normalized * enemy.m_currentIaData.m_runSpeed * Time.deltaTime;

                        // First charge: the crow runs at m_runSpeed toward the point m_altura
                        // above the player and attacks once closer than m_distanciaParaAtacar.
                        if (Vector3.Distance(enemy.m_transform.position,
                            enemy.m_mainPlayerTransform.position + Vector3.up * enemy.m_currentBehaviour.m_altura) <
                            enemy.m_currentBehaviour.m_distanciaParaAtacar)
                        {
                            CrowAttack(enemy);
                        }
                    }
                }
            }
            else
            {
                enemy.m_transform.position +=
                    (enemy.m_currentBehaviour.m_currentFlyingPoint - enemy.m_transform.position).normalized *
                    enemy.m_currentIaData.m_speed * Time.deltaTime;
            }
        }

        IEnumerator CrowAttackCoroutine(Enemy enemy)
        {
            // The hit frame is converted as in InitializeState, divided by 60 and doubled.
            yield return enemy.WaitForSecondsWithPause(
                enemy.m_currentBehaviour.m_frameParaGolpear / 60.0f * 2.0f); // Wait for attack animation

            if (enemy.m_debug)
            {
                Debug.Log($"<color=#ffaf0a>¡{enemy.name} ataca con un radio de ataque de " +
                          $"{enemy.m_currentBehaviour.m_radioDeDanyo}m !</color>");
            }

            // The sphere is centred half a unit above the crow. Every collider found with an
            // IDamageable takes one point of Normal damage, so an object with two such colliders
            // is hit twice.
            Collider[] hitColliders =
                Physics.OverlapSphere(enemy.transform.position + Vector3.up * 0.5f,
                    enemy.m_currentBehaviour.m_radioDeDanyo,
                    m_layerMask);

            foreach (Collider c in hitColliders)
            {
                IDamageable idamageBehaviour = c.GetComponent<IDamageable>();

                if (idamageBehaviour != null)
                {
                    idamageBehaviour.TakeDamage(DamageType.Normal, 1);
                }
            }

            // The second wait covers the rest of the charge, so the two waits together add up to
            // m_chargeDuration.
            yield return enemy.WaitForSecondsWithPause(enemy.m_data.m_animations.m_chargeDuration -
                                                       enemy.m_currentBehaviour.m_frameParaGolpear / 60.0f * 2.0f);

            // A new random direction and angle 0 make the next orbit start at the flying point,
            // mirrored at random.
            if (Random.value > 0.5f)
            {
                enemy.m_currentTrajectoryDirection = 1;
            }
            else
            {
                enemy.m_currentTrajectoryDirection = -1;
            }

            enemy.m_currentTrajectoryAngle = 0.0f;
            // Resets the countdown that UpdateAttack in EnemyState lowers.
            enemy.m_currentTimeToAttack = Random.Range(6.0f, 8.0f);
            enemy.m_isCharging = false;
            enemy.m_animator.SetBool("IsRunning", false);
            enemy.m_mirarEnDireccion = true;

            // A crow with attacks left returns to the flying point on its next update, because
            // CrowAttack cleared m_canCharge.
            if (enemy.m_currentProjectileAmmo < 1)
            {
                enemy.GoAway(true);
            }
        }
    }
}
