/*
 * Runs a repeating cycle for an enemy that stands, moves and mounts. Unmounted, it waits
 * m_tiempoDesmontado seconds and then walks to a random point near where the state began. On
 * arrival it mounts for m_mountDuration seconds, after which attacks are enabled. Once
 * m_tiempoDePie has passed and m_attackCount is zero or below, it dismounts and the wait starts
 * again; the phase lives in m_isMounted and m_isInMovement, and all timers count down on the
 * current behaviour.
 */
using Velberen.ZPIW.Managers;
using UnityEngine;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Zigzaguear")]
    public class ZigzaguearEnemyState : EnemyState
    {
        public override void InitializeState(Enemy enemy)
        {
            // m_isInMovement is not set here. If it is already true, the first update takes the
            // moving branch toward a target equal to the current position.
            enemy.m_currentBehaviour.m_isMounted = false;
            enemy.m_currentBehaviour.m_unmountedTime = enemy.m_currentBehaviour.m_tiempoDesmontado;
            enemy.m_currentBehaviour.m_attackCount = enemy.m_currentBehaviour.m_numeroDeAtaquesDePie;
            // The roaming centre and the first target both start at the current position; later
            // targets are built from the previous target.
            enemy.m_initialPosition = enemy.transform.position;
            enemy.m_targetMovement = enemy.transform.position;
            
            enemy.m_canAttack = false;
        }

        public override void ResumeState(Enemy enemy)
        {
        }

        public override void UpdateState(Enemy enemy)
        {
            // m_isMounted is checked first, so a mounted enemy never takes the moving branch.
            if (enemy.m_currentBehaviour.m_isMounted)
            {
                // Enemy is mounting or already mounted
                MountedBehaviour(enemy);
            }
            else if (enemy.m_currentBehaviour.m_isInMovement)
            {
                // Enemy is moving to a new position
                MovingBehaviour(enemy);
            }
            else
            {
                UnmountedBehaviour(enemy);
            }
        }

        // Enemigo quieto sin montarse; espera el tiempo necesario para desmontarse
        private void UnmountedBehaviour(Enemy enemy)
        {
            // Counts down the time set in InitializeState or at dismount. At zero or below, the
            // enemy starts moving with running particles and a new target.
            enemy.m_currentBehaviour.m_unmountedTime -= Time.deltaTime;

            if (enemy.m_currentBehaviour.m_unmountedTime <= 0.0f)
            {
                if (enemy.m_debug)
                {
                    Debug.Log($"{enemy.name} pasa a moverse desmontado");
                }

                enemy.m_animator.SetBool("IdleSecundario", true);
                enemy.m_animator.SetBool("IsParado", false);
                enemy.m_currentBehaviour.m_isInMovement = true;

                SetMovingParticles(enemy, true);
                SetNewTargetPosition(enemy);
            }
        }

        private void MovingBehaviour(Enemy enemy)
        {
            // Moves toward the target at m_speed, with arrival judged on x alone.
            enemy.m_transform.position = Vector3.MoveTowards(enemy.m_transform.position,
                enemy.m_targetMovement, enemy.m_currentIaData.m_speed * Time.deltaTime);

            if (MathUtils.AreSame(enemy.transform.position.x, enemy.m_targetMovement.x))
            {
                if (enemy.m_debug)
                {
                    Debug.Log($"{enemy.name} comienza a montarse");
                }

                enemy.m_animator.SetBool("IsParado", true);
                enemy.m_animator.SetTrigger("Montar");
                enemy.m_currentBehaviour.m_isMounted = true;
                enemy.m_currentBehaviour.m_isInMovement = false;
                // This class only resets m_attackCount, and dismounting also needs it at zero or
                // below.
                enemy.m_currentBehaviour.m_attackCount = enemy.m_currentBehaviour.m_numeroDeAtaquesDePie;
                // Mounting lasts as long as the mount animation; standing time starts counting
                // only after mounting ends.
                enemy.m_currentBehaviour.m_mountingTime = enemy.m_data.m_animations.m_mountDuration;
                enemy.m_currentBehaviour.m_standingTime = enemy.m_currentBehaviour.m_tiempoDePie;

                SetMovingParticles(enemy, false);

                if (enemy.m_currentBehaviour.m_particlesMounting != null)
                {
                    GameObject go = ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesMounting);
                    go.transform.position = enemy.transform.position;
                }
            }
        }

        private void MountedBehaviour(Enemy enemy)
        {
            // With a mount duration of zero or less this branch is skipped, so attacks are not
            // enabled for that mounted period.
            if (enemy.m_currentBehaviour.m_mountingTime > 0.0f)
            {
                // Sigue montandose
                enemy.m_currentBehaviour.m_mountingTime -= Time.deltaTime;

                if (enemy.m_currentBehaviour.m_mountingTime <= 0.0f)
                {
                    if (enemy.m_debug)
                    {
                        Debug.Log($"{enemy.name} termina de montarse");
                    }

                    // Runs once per mount, on the frame the countdown crosses zero.
                    enemy.InitializeTimerAttack();
                    enemy.m_canAttack = true;
                }
            }
            else
            {
                // Ya se esta montado y quieto
                enemy.m_currentBehaviour.m_standingTime -= Time.deltaTime;

                // Both conditions must hold; the standing time alone does not end the mount.
                if (enemy.m_currentBehaviour.m_standingTime <= 0.0f && enemy.m_currentBehaviour.m_attackCount <= 0)
                {
                    // Hay que desmontarse
                    if (enemy.m_debug)
                    {
                        Debug.Log($"{enemy.name} se desmonta");
                    }

                    enemy.m_animator.SetTrigger("Desmontar");
                    enemy.m_animator.SetBool("IdleSecundario", false);
                    enemy.m_currentBehaviour.m_isMounted = false;
                    // Restarting the unmounted wait leads, once it runs out, to a new target.
                    enemy.m_currentBehaviour.m_unmountedTime = enemy.m_currentBehaviour.m_tiempoDesmontado;
                    enemy.m_canAttack = false;

                    if (enemy.m_currentBehaviour.m_particlesUnmounting != null)
                    {
                        GameObject go =
                            ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesUnmounting);
                        go.transform.position = enemy.transform.position;
                    }
                }
            }
        }

        private void SetNewTargetPosition(Enemy enemy)
        {
            // A random direction in the x–z square of half-size m_radio, normalised and scaled by
            // m_radio, so each step is exactly m_radio long.
            Vector3 direction = new Vector3(Random.Range(-enemy.m_currentBehaviour.m_radio, enemy.m_currentBehaviour.m_radio), 0.0f,
                Random.Range(-enemy.m_currentBehaviour.m_radio, enemy.m_currentBehaviour.m_radio));
            enemy.m_targetMovement += direction.normalized * enemy.m_currentBehaviour.m_radio;

            // Keeps the target within m_radio of m_initialPosition. A step from a target already
            // inside lands at most 2·m_radio away, and pulling back by m_radio toward the centre
            // leaves it at most m_radio away. Example: with radius 3, centre at the origin,
            // previous target (2,0,0) and step (3,0,0), the target (5,0,0) is 5 away and is pulled
            // back to (2,0,0).
            if (Vector3.Distance(enemy.m_initialPosition, enemy.m_targetMovement) > enemy.m_currentBehaviour.m_radio)
            {
                if (enemy.m_debug)
                {
                    Debug.Log(
                        $"{enemy.name} sobrepasa su radio de alcance; se recalcula la nueva posición");
                }

                enemy.m_targetMovement += (enemy.m_initialPosition - enemy.m_targetMovement).normalized *
                                          enemy.m_currentBehaviour.m_radio;
            }

            // Stores the unit direction from the current position to the new target.
            enemy.m_currentBehaviour.m_directionToInitialPosition =
                (enemy.m_targetMovement - enemy.transform.position).normalized;

            if (enemy.m_debug)
            {
                Debug.Log($"{enemy.name} tiene una distancia hacia su objetivo de " +
                          Vector3.Distance(enemy.m_initialPosition, enemy.m_targetMovement));
            }
        }

        /// <summary>
        /// Keeps at most one running particle object on the enemy. Any current one is detached and
        /// disabled first, then a new pooled one is attached if requested and configured.
        /// </summary>
        private void SetMovingParticles(Enemy enemy, bool activateParticles)
        {
            // Si hay algun sistema de particulas, las desactiva
            if (enemy.m_currentRunningParticles != null)
            {
                // Detaching before disabling leaves the old particles where they are rather than
                // moving with the enemy.
                enemy.m_currentRunningParticles.transform.SetParent(null);
                enemy.m_currentRunningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                enemy.m_currentRunningParticles = null;
            }

            // Si interesa activar las particulas y existen
            if (activateParticles && enemy.m_currentBehaviour.m_particlesMoving != null)
            {
                enemy.m_currentRunningParticles = ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesMoving);
                enemy.m_currentRunningParticles.transform.position = enemy.transform.position;
                enemy.m_currentRunningParticles.transform.SetParent(enemy.transform);
            }
        }
    }
}
