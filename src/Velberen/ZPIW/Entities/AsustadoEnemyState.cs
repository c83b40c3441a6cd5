/*
 * Makes a frightened enemy walk to a point ahead of the player, then run around at random until a
 * timer runs out and it leaves through GoAway. Each frame, UpdateState picks one sub-behaviour
 * from flags on e.m_currentBehaviour, checked in this order: escaping, mad running, walking,
 * stopped. The number of enemies in the spawner moves it between escaping back to the start
 * position, which is recorded on entry, and standing still. A mad runner that leaves the camera
 * view is sent back toward that start position. All movement goes toward m_targetMovement through
 * Vector3.MoveTowards.
 */
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Asustado")]
    public class AsustadoEnemyState : EnemyState
    {
                 /// <summary>
                 /// Layers counted by the danger sphere once the enemy reaches its escape target.
                 /// </summary>
                 public LayerMask m_layerMask;                                
        /// <summary>
        /// m_dangerRadius is the sphere checked on arrival while escaping; m_madRunRadius caps how
        /// far each random mad-run target lies.
        /// </summary>
        private float m_dangerRadius = 3;
        private float m_madRunRadius = 5;

        public override void InitializeState(Enemy enemy)
        {
            enemy.m_animator.SetBool("CanPlayDamageAnimations", false);
            enemy.m_animator.SetBool("IsParado", false);
            enemy.m_currentBehaviour.m_isInMovement = true;
            enemy.m_currentBehaviour.m_isRunning = false;
            enemy.m_currentBehaviour.m_isEscaping = false;
            // Counters reset on every entry; m_remainingTimeToDisappear only counts down while mad
            // running.
            enemy.m_currentBehaviour.m_wakeUpCount = enemy.m_currentBehaviour.m_numeroDeVecesALevantarse;
            enemy.m_currentBehaviour.m_remainingTimeToDisappear = enemy.m_currentBehaviour.m_tiempoParaIrse;
            enemy.m_mirarEnDireccion = true;
            enemy.m_mirarAlJugador = false;

            // The position recorded here is the target that SetEscapeTarget always uses.
            enemy.m_initialPosition = enemy.transform.position;

            SetWalkingTarget(enemy);
        }

        public override void ResumeState(Enemy enemy)
        {
            enemy.m_animator.SetBool("CanPlayDamageAnimations", false);
            // IsParado is restored from m_isInMovement so the animator matches the sub-behaviour
            // in progress; the facing mode comes from the behaviour setting, whereas
            // InitializeState forces facing the movement direction.
            enemy.m_animator.SetBool("IsParado", !enemy.m_currentBehaviour.m_isInMovement);
            enemy.m_mirarAlJugador = false;
            enemy.m_mirarEnDireccion = enemy.m_currentBehaviour.m_mirarEnDireccion;
            if (enemy.m_debug) Debug.Log(enemy.name + " vuelve a su rutina de Asustado; Mirando en dirección: " + enemy.m_mirarEnDireccion);
        }

        public override void UpdateState(Enemy enemy)
        {
            // After GoAway, the enemy only moves toward its target at run speed, and all other
            // flags are ignored.
            if (enemy.m_isGoingAway)
            {
                enemy.transform.position = Vector3.MoveTowards(enemy.m_transform.position, enemy.m_targetMovement, Time.deltaTime * enemy.m_currentIaData.m_runSpeed);
                return;
            }

            // Escaping is checked before running, so an enemy with both flags set follows the
            // escape rules.
            if (enemy.m_currentBehaviour.m_isInMovement)
            {
                if (enemy.m_currentBehaviour.m_isEscaping)
                {
                    EscapingBehaviour(enemy);
                }
                else if (enemy.m_currentBehaviour.m_isRunning)
                {
                    MadRunningBehaviour(enemy);
                }
                else
                {
                    WalkingBehaviour(enemy);
                }
            }
            else
            {
                StoppedBehaviour(enemy);
            }
        }

        private void StoppedBehaviour(Enemy enemy)
        {
            // With another enemy present the stopped enemy starts escaping toward its start
            // position; otherwise it retargets the player every frame.
            if (enemy.m_enemySpawner.m_currentEnemies.Count > 1)
            {
                enemy.m_animator.SetBool("IsParado", false);
                enemy.m_currentBehaviour.m_isInMovement = true;
                enemy.m_currentBehaviour.m_isEscaping = true;
                SetEscapeTarget(enemy);
            }
            else
            {
                SetWalkingTarget(enemy);
            }
        }

        private void WalkingBehaviour(Enemy enemy)
        {
            enemy.transform.position = Vector3.MoveTowards(enemy.m_transform.position, enemy.m_targetMovement, Time.deltaTime * enemy.m_currentIaData.m_speed);

            // Only x is compared, so arrival counts once x matches even if z still differs.
            if (MathUtils.AreSame(enemy.transform.position.x, enemy.m_targetMovement.x))
            {
                if (enemy.m_debug) Debug.Log("Enano " + enemy.name + " llega caminando a su objetivo y pasa a correr como un loco");
                enemy.m_currentBehaviour.m_isRunning = true;
                UpdateMadRunTarget(enemy);
            }
        }

        private void EscapingBehaviour(Enemy enemy)
        {
            // With fewer than two enemies, the enemy is marked stopped but still finishes this
            // frame's move; StoppedBehaviour takes over from the next frame.
            if (enemy.m_enemySpawner.m_currentEnemies.Count < 2)
            {
                enemy.m_animator.SetBool("IsParado", true);
                enemy.m_currentBehaviour.m_isInMovement = false;
                enemy.m_currentBehaviour.m_isEscaping = false;
            }

            // Within 0.5 units of the target, movement stops and only the danger sphere is
            // checked.
            if (Vector3.Distance(enemy.transform.position, enemy.m_targetMovement) > 0.5f)
            {
                enemy.transform.position = Vector3.MoveTowards(enemy.m_transform.position, enemy.m_targetMovement, Time.deltaTime * enemy.m_currentIaData.m_speed);
            } 
            else if (Physics.OverlapSphere(enemy.transform.position, m_dangerRadius, m_layerMask).Length > 0)
            {
                if (enemy.m_debug) Debug.Log("Enano " + enemy.name + " se encuentra enemigos mientras escapa y cambia de objetivo");
                SetEscapeTarget(enemy);
            }
        }

        private void MadRunningBehaviour(Enemy enemy)
        {
            // The timer only runs here; walking, escaping and standing still do not use it up.
            enemy.m_currentBehaviour.m_remainingTimeToDisappear -= Time.deltaTime;

            if (enemy.m_currentBehaviour.m_remainingTimeToDisappear <= 0)
            {
                if (enemy.m_debug) Debug.Log("Enano " + enemy.name + " termina su tiempo de correr como un loco y se larga");
                enemy.GoAway(true);
                return;
            }

            enemy.transform.position = Vector3.MoveTowards(enemy.m_transform.position, enemy.m_targetMovement, Time.deltaTime * enemy.m_currentIaData.m_runSpeed);

            // Leaving the view only changes the target to the start position. m_isEscaping stays
            // false, so the timer keeps running and a new random target is picked once x reaches
            // the start.
            if (CheckIfEnemyIsOutOfCamera(enemy))
            {
                SetEscapeTarget(enemy);
            }
            else if (MathUtils.AreSame(enemy.transform.position.x, enemy.m_targetMovement.x))
            {
                if (enemy.m_debug) Debug.Log("Enano " + enemy.name + " cambia su objetivo mientras corre como un loco");
                UpdateMadRunTarget(enemy);
            }
        }

        private void UpdateMadRunTarget(Enemy enemy)
        {
            // Random.Range with a float maximum gives a distance from 0 to 5; e.g. an angle of 90
            // turns forward into +x, so a distance of 2 puts the target 2 units along +x.
            float f = Random.Range(0, m_madRunRadius);
            float f2 = Random.Range(0f, 360f);
            Vector3 a = Quaternion.Euler(0, f2, 0) * Vector3.forward * f;
            enemy.m_targetMovement = enemy.transform.position + a;
        }

        private void SetWalkingTarget(Enemy enemy)
        {
            // Four units along world +z from the player, whichever way the player faces.
            enemy.m_targetMovement = enemy.m_mainPlayerTransform.position + Vector3.forward * 4;
        }

        private void SetEscapeTarget(Enemy enemy)
        {
            enemy.m_targetMovement = enemy.m_initialPosition;
        }

        /// <summary>
        /// Projects the enemy with Camera.main; it counts as outside when the screen x is beyond 0
        /// to Screen.width or the screen y is beyond 0 to Screen.height, and depth is not checked.
        /// </summary>
        private bool CheckIfEnemyIsOutOfCamera(Enemy enemy)
        {
            Camera cam = Camera.main;
            float xScreenPosition = cam.WorldToScreenPoint(enemy.transform.position).x;
            float yScreenPosition = cam.WorldToScreenPoint(enemy.transform.position).y;

            return xScreenPosition > Screen.width || xScreenPosition < 0 || yScreenPosition > Screen.height || yScreenPosition < 0;
        }
    }
}
