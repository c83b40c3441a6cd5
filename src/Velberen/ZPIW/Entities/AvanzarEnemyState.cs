/*
 * Moves an enemy forward along negative z from its initial position by a configured offset, with
 * optional random pauses. Once it arrives it either stays idle facing the player or keeps closing
 * in on the player. InitializeState resets the three flags on m_currentBehaviour that UpdateState
 * branches on each frame: m_isInMovement, m_arrivedAtTarget and m_mustFollowPlayer. Walking and
 * pausing alternate between two countdowns, m_timeLeftParaPararse and m_timeEstarParado, each
 * drawn with Random.Range from the x/y pair of its range. The asset holds no per-enemy fields; all
 * progress lives on the Enemy and its current behaviour.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/Avanzar")]
    public class AvanzarEnemyState : EnemyState
    {
        public AvanzarEnemyState() { }

        #region Overrides

        /// <summary>
        /// Arrival and follow are cleared so that the first UpdateState goes into
        /// ApproachInitialTarget. The first walking interval is drawn only when m_puedePararse is
        /// set, which is the same flag that gates CheckStopEnemyTime.
        /// </summary>
        public override void InitializeState(Enemy e)
        {
            e.m_animator.SetBool("CanPlayDamageAnimations", true);
            e.m_animator.SetBool("IsParado", false);
            e.m_animator.SetBool("AdditiveAnimations", true);
            e.m_animator.SetInteger("WalkMode", 0);

            e.m_mirarAlJugador = e.m_currentBehaviour.m_mirarAlJugador;
            e.m_mirarEnDireccion = e.m_currentBehaviour.m_mirarEnDireccion;
            e.m_currentBehaviour.m_isInMovement = true;
            e.m_currentBehaviour.m_arrivedAtTarget = false;
            e.m_currentBehaviour.m_mustFollowPlayer = false;

            if (e.m_currentBehaviour.m_puedePararse)
            {
                e.m_currentBehaviour.m_timeLeftParaPararse = Random.Range(e.m_currentBehaviour.m_rangoDeTiempoParaPararse.x, 
                    e.m_currentBehaviour.m_rangoDeTiempoParaPararse.y);
            }

            if (e.m_debug)
            {
                // The logged goal is the initial z minus the offset: initial z 20 with offset 8
                // gives 12.
                Debug.Log($"{e.name} ha de desplazarse hasta {e.m_initialPosition.z - e.m_currentBehaviour.m_desplazamientoDeDestinoEnZ} en Z");
                Debug.Log($"{e.name} tiene mirar al jugador como {e.m_mirarAlJugador}");
            }
        }

        /// <summary>
        /// Both look flags are cleared, so the next state starts without a facing request left over
        /// from this one.
        /// </summary>
        public override void FinishState(Enemy e)
        {
            e.m_animator.SetBool("AdditiveAnimations", false);
            e.m_animator.SetBool("IsParado", true);
            e.m_mirarAlJugador = false;
            e.m_mirarEnDireccion = false;
        }

        /// <summary>
        /// Facing depends on where the state was interrupted. If the enemy was walking during the
        /// post-arrival chase, it resumes facing its walking direction; in every other case it gets
        /// the behaviour's configured facing back. IsParado is rebuilt from m_isInMovement.
        /// </summary>
        public override void ResumeState(Enemy e)
        {
            if (e.m_currentBehaviour.m_mustFollowPlayer && e.m_currentBehaviour.m_isInMovement)
            {
                e.m_mirarAlJugador = false;
                e.m_mirarEnDireccion = true;
            }
            else
            {
                e.m_mirarAlJugador = e.m_currentBehaviour.m_mirarAlJugador;
                e.m_mirarEnDireccion = e.m_currentBehaviour.m_mirarEnDireccion;
            }

            e.m_animator.SetBool("IsParado", !e.m_currentBehaviour.m_isInMovement);
        }

        /// <summary>
        /// Before arrival, a walking enemy advances and a paused one counts down its pause. After
        /// arrival only m_mustFollowPlayer keeps anything running, so an enemy that stopped at its
        /// destination does nothing further here.
        /// </summary>
        public override void UpdateState(Enemy e)
        {
            if (!e.m_currentBehaviour.m_arrivedAtTarget)
            {
                if (e.m_currentBehaviour.m_isInMovement)
                {
                    ApproachInitialTarget(e);
                }
                else if (e.m_currentBehaviour.m_puedePararse)
                {
                    CheckReanudeEnemyTime(e);
                }
            }
            else if (e.m_currentBehaviour.m_mustFollowPlayer)
            {
                ApproachPlayer(e);
            }
        }

        #endregion

        #region Private Methods

        private void ApproachInitialTarget(Enemy e)
        {
            // The behaviour's own m_mirarAlJugador picks the goal: either the player's position,
            // or the point offset along negative z from the initial position. MoveTowards never
            // steps past its goal.
            if (e.m_currentBehaviour.m_mirarAlJugador)
            {
                e.transform.position = Vector3.MoveTowards(e.transform.position, e.m_mainPlayerTransform.position, 
                    Time.deltaTime * e.m_currentIaData.m_speed);
            }
            else
            {
                e.transform.position = Vector3.MoveTowards(e.transform.position,
                    e.m_initialPosition - (Vector3.forward * e.m_currentBehaviour.m_desplazamientoDeDestinoEnZ),
                    Time.deltaTime * e.m_currentIaData.m_speed);
            }

            // Arrival is tested on z alone, against the same threshold for either goal. With a
            // threshold of 12, an enemy at z 11.9 has arrived even if it was walking toward the
            // player.
            if (e.m_transform.position.z <= e.m_initialPosition.z - e.m_currentBehaviour.m_desplazamientoDeDestinoEnZ)
            {
                if (e.m_debug) { Debug.Log($"{e.name} ha llegado a su distancia objetivo"); }

                e.m_currentBehaviour.m_arrivedAtTarget = true;
                e.m_animator.SetBool("AdditiveAnimations", false);

                // Stopping here is permanent for this state. Otherwise m_isInMovement stays true,
                // so ApproachPlayer starts in its walking branch on the next frame.
                if (e.m_currentBehaviour.m_pararAlLlegarAlDestino)
                {
                    e.m_currentBehaviour.m_isInMovement = false;
                    e.m_animator.SetBool("IsParado", true);
                    e.m_mirarAlJugador = true;
                }
                else
                {
                    e.m_currentBehaviour.m_mustFollowPlayer = true;
                }
            }
            else if (e.m_currentBehaviour.m_puedePararse)
            {
                // The stop countdown only runs while the target has not been reached.
                CheckStopEnemyTime(e);
            }
        }

        private void ApproachPlayer(Enemy e)
        {
            if (e.m_currentBehaviour.m_isInMovement)
            {
                // The goal is the player's position pushed along positive z by the z gap. With the
                // player at z 5 and the enemy at z 9 the goal has z 9, so the enemy keeps its own
                // z and closes only in x and y.
                var targetPosition = e.m_mainPlayerTransform.position + 
                    (Vector3.forward * Mathf.Abs(e.m_mainPlayerTransform.position.z - e.transform.position.z));

                e.transform.position = Vector3.MoveTowards(e.transform.position, targetPosition, Time.deltaTime * e.m_currentIaData.m_speed);

                if (Vector3.Distance(e.transform.position, e.m_mainPlayerTransform.position) < e.m_currentBehaviour.m_radioParaEstarParado)
                {
                    e.m_currentBehaviour.m_isInMovement = false;
                    e.m_animator.SetBool("IsParado", true);
                }
            }
            else
            {
                // The same radius is used both to stop and to resume, so there is no band between
                // them; resuming turns on both look flags.
                if (Vector3.Distance(e.transform.position, e.m_mainPlayerTransform.position) > e.m_currentBehaviour.m_radioParaEstarParado)
                {
                    e.m_currentBehaviour.m_isInMovement = true;
                    e.m_mirarEnDireccion = true;
                    e.m_mirarAlJugador = true;
                    e.m_animator.SetBool("IsParado", false);
                }
            }
        }

        /// <summary>
        /// When the walking time runs out, the enemy idles facing the player and draws the pause
        /// length, for example a value between 1 and 3 for a range of (1, 3).
        /// </summary>
        private void CheckStopEnemyTime(Enemy e)
        {
            e.m_currentBehaviour.m_timeLeftParaPararse -= Time.deltaTime;

            if (e.m_currentBehaviour.m_timeLeftParaPararse <= 0f)
            {
                e.m_animator.SetBool("AdditiveAnimations", false);
                e.m_animator.SetBool("IsParado", true);

                e.m_mirarAlJugador = true;
                e.m_currentBehaviour.m_isInMovement = false;
                e.m_currentBehaviour.m_timeEstarParado = Random.Range(e.m_currentBehaviour.m_rangoDeTiempoDeEstarParado.x,
                    e.m_currentBehaviour.m_rangoDeTiempoDeEstarParado.y);

                if (e.m_debug) { Debug.Log($"{e.name} se detiene {e.m_currentBehaviour.m_timeEstarParado}s"); }
            }
        }

        /// <summary>
        /// Resuming restores only m_mirarAlJugador from the behaviour, leaves m_mirarEnDireccion as
        /// it was, and draws the next walking interval.
        /// </summary>
        private void CheckReanudeEnemyTime(Enemy e)
        {
            e.m_currentBehaviour.m_timeEstarParado -= Time.deltaTime;

            if (e.m_currentBehaviour.m_timeEstarParado <= 0f)
            {
                e.m_animator.SetBool("AdditiveAnimations", true);
                e.m_animator.SetBool("IsParado", false);

                e.m_mirarAlJugador = e.m_currentBehaviour.m_mirarAlJugador;
                e.m_currentBehaviour.m_isInMovement = true;
                e.m_currentBehaviour.m_timeLeftParaPararse = Random.Range(e.m_currentBehaviour.m_rangoDeTiempoParaPararse.x,
                    e.m_currentBehaviour.m_rangoDeTiempoParaPararse.y);

                if (e.m_debug) { Debug.Log($"{e.name} reanuda su rutina de cruzar"); }
            }
        }

        #endregion
    }
}
