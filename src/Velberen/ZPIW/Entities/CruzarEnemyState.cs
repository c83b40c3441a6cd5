/*
 * Walks an enemy back and forth along x between two limits, keeping the y and z of its initial
 * position, and counts each arrival as a lap. After m_lapsAmount laps it switches the AI off and
 * calls GoAway. While the enemy's m_isGoingAway flag is set, UpdateState only pushes it along its
 * forward axis at run speed. The first goal depends on which side of x = 0 the enemy starts. Later
 * goals alternate through m_goToLeft, with WalkMode 2 for leftward and 1 for rightward walking.
 * Optional random pauses alternate the walking and stopped countdowns.
 */
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Cruzar")]
    public class CruzarEnemyState : EnemyState
    {
        public CruzarEnemyState() { }

        #region Overrides

        /// <summary>
        /// Resets the lap count and starts walking. The first walking interval is drawn
        /// unconditionally, although the countdown only runs when m_puedePararse is set.
        /// </summary>
        public override void InitializeState(Enemy e)
        {
            e.m_animator.SetBool("IsParado", false);
            e.m_animator.SetBool("CanPlayDamageAnimations", e.m_data.m_ia.m_detenerseAlRecibirDanyo);
            // GetFirstTarget also sets m_goToLeft and WalkMode, so it has to run before the log
            // below reads m_goToLeft.
            e.m_targetMovement = GetFirstTarget(e);
            e.m_currentBehaviour.m_currentLap = 0;
            e.m_currentBehaviour.m_timeLeftParaPararse = Random.Range(e.m_currentBehaviour.m_rangoDeTiempoParaPararse.x, e.m_currentBehaviour.m_rangoDeTiempoParaPararse.y);
            e.m_currentBehaviour.m_isInMovement = true;
            e.m_mirarAlJugador = false;
            e.m_mirarEnDireccion = e.m_currentBehaviour.m_mirarEnDireccion;

            if (e.m_debug) { Debug.Log($"{e.name} comienza a cruzar con objetivo {e.m_targetMovement}, goToLeft: {e.m_currentBehaviour.m_goToLeft}"); }
        }

        /// <summary>
        /// The lap count and m_targetMovement are left untouched, so the crossing continues toward
        /// the same goal. Facing the player is always turned off.
        /// </summary>
        public override void ResumeState(Enemy e)
        {
            e.m_animator.SetBool("CanPlayDamageAnimations", e.m_data.m_ia.m_detenerseAlRecibirDanyo);
            e.m_animator.SetBool("IsParado", !e.m_currentBehaviour.m_isInMovement);
            e.m_mirarAlJugador = false;
            e.m_mirarEnDireccion = e.m_currentBehaviour.m_mirarEnDireccion;

            if (e.m_debug) { Debug.Log($"{e.name} vuelve a su rutina de cruzar; Mirando en dirección: {e.m_mirarEnDireccion}"); }
        }

        public override void UpdateState(Enemy e)
        {
            // The early return skips lap counting and the pause countdowns entirely.
            if (e.m_isGoingAway)
            {
                e.m_transform.position += e.m_transform.forward * e.m_currentIaData.m_runSpeed * Time.deltaTime;
                return;
            }

            if (e.m_currentBehaviour.m_isInMovement)
            {
                DoMovement(e);

                if (e.m_currentBehaviour.m_puedePararse)
                {
                    CheckStopEnemyTime(e);
                }
            }
            else
            {
                // This pause countdown is not gated by m_puedePararse.
                CheckReanudeEnemyTime(e);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The test is strictly below zero, so a timer landing exactly on 0 waits one more frame.
        /// Resuming draws a fresh walking interval and stops facing the player.
        /// </summary>
        private void CheckReanudeEnemyTime(Enemy enemy)
        {
            enemy.m_currentBehaviour.m_timeEstarParado -= Time.deltaTime;
            if (enemy.m_currentBehaviour.m_timeEstarParado < 0f)
            {
                enemy.m_currentBehaviour.m_timeLeftParaPararse = Random.Range(enemy.m_currentBehaviour.m_rangoDeTiempoParaPararse.x, enemy.m_currentBehaviour.m_rangoDeTiempoParaPararse.y);
                enemy.m_currentBehaviour.m_isInMovement = true;
                enemy.m_mirarAlJugador = false;
                enemy.m_animator.SetBool("IsParado", false);

                if (enemy.m_debug) { Debug.Log($"{enemy.name} reanuda su rutina de cruzar"); }
            }
        }

        /// <summary>
        /// The stop makes the enemy idle facing the player and draws how long the pause lasts.
        /// </summary>
        private static void CheckStopEnemyTime(Enemy e)
        {
            e.m_currentBehaviour.m_timeLeftParaPararse -= Time.deltaTime;
            if (e.m_currentBehaviour.m_timeLeftParaPararse < 0f)
            {
                e.m_animator.SetBool("IsParado", true);
                e.m_currentBehaviour.m_isInMovement = false;
                e.m_mirarAlJugador = true;
                e.m_currentBehaviour.m_timeEstarParado = Random.Range(e.m_currentBehaviour.m_rangoDeTiempoDeEstarParado.x, e.m_currentBehaviour.m_rangoDeTiempoDeEstarParado.y);

                if (e.m_debug) { Debug.Log($"{e.name} se detiene {e.m_currentBehaviour.m_timeEstarParado}s"); }
            }
        }

        /// <summary>
        /// Movement aims at the full goal vector, but arrival is judged on x only, by AreSame
        /// between the new x and the goal's x.
        /// </summary>
        private void DoMovement(Enemy e)
        {
            e.transform.position = Vector3.MoveTowards(e.m_transform.position,
             e.m_targetMovement, Time.deltaTime * e.m_currentIaData.m_speed);

            if (e.transform.position.x.AreSame(e.m_targetMovement.x)) 
            { 
                ArriveToTarget(e);
            }
        }

        /// <summary>
        /// With m_lapsAmount 3, the first two arrivals pick the next goal and the third ends the
        /// crossing. A lap amount of zero or less ends it on the first arrival. The counter goes
        /// back to 0 after GoAway.
        /// </summary>
        private void ArriveToTarget(Enemy e)
        {
            e.m_currentBehaviour.m_currentLap++;

            if (e.m_debug) 
            { 
                Debug.Log(
                $"{e.name} llega al objetivo cruzando, en la horizontal {e.transform.position.x}, con target {e.m_targetMovement.x}; " +
                $"\nLleva {e.m_currentBehaviour.m_currentLap} vueltas");
            }

            if (e.m_currentBehaviour.m_currentLap >= e.m_currentBehaviour.m_lapsAmount) 
            {
                e.m_isAiActive = false;
                e.GoAway(true);
                e.m_currentBehaviour.m_currentLap = 0;
            }
            else { e.m_targetMovement = GetNextTarget(e); }
        }

        /// <summary>
        /// A start x above 0 heads to the negated m_xRightMaxDistance; 0 or less heads to
        /// m_xLeftMaxDistance. For example, initial x 4 with m_xRightMaxDistance 6 gives a goal x
        /// of -6.
        /// </summary>
        private Vector3 GetFirstTarget(Enemy e)
        {
            var nextTarget = e.m_initialPosition;

            if (e.m_initialPosition.x > 0f) 
            {
                nextTarget.x = -e.m_currentBehaviour.m_xRightMaxDistance;
                e.m_currentBehaviour.m_goToLeft = true;
                e.m_animator.SetInteger("WalkMode", 2);
            } 
            else 
            { 
                nextTarget.x = e.m_currentBehaviour.m_xLeftMaxDistance;
                e.m_currentBehaviour.m_goToLeft = false; 
                e.m_animator.SetInteger("WalkMode", 1);
            }

            return nextTarget;
        }

        /// <summary>
        /// The new direction comes from flipping m_goToLeft, not from the current position.
        /// IsParado is cleared so walking resumes.
        /// </summary>
        private Vector3 GetNextTarget(Enemy e)
        {
            var nextTarget = e.m_initialPosition;

            if (!e.m_currentBehaviour.m_goToLeft) 
            {
                nextTarget.x = -e.m_currentBehaviour.m_xRightMaxDistance;
                e.m_currentBehaviour.m_goToLeft = true;
                e.m_animator.SetInteger("WalkMode", 2);

                if (e.m_debug) { Debug.Log($"{e.name} cambia su objetivo para andar hacia la izquierda a {nextTarget}"); }
            }
            else 
            { 
                nextTarget.x = e.m_currentBehaviour.m_xLeftMaxDistance;
                e.m_currentBehaviour.m_goToLeft = false;
                e.m_animator.SetInteger("WalkMode", 1);

                if (e.m_debug) { Debug.Log($"{e.name} cambia su objetivo para andar hacia la derecha a {nextTarget}"); }
            }

            e.m_animator.SetBool("IsParado", false);

            return nextTarget;
        }

        #endregion
    }
}
