/*
 * Runs a melee cycle. The enemy walks toward the player and starts running within
 * m_distanciaParaEmpezarACorrer. Within m_distanciaParaAtacar it starts the attack, landing one
 * hit at a timed point. It then returns, immune, toward the position captured on entry, waits and
 * starts over. The phase is held in the Enemy flags m_isApproachingTarget, m_isMeleeAttacking,
 * m_isReturningToPosition and m_isWaiting; each phase clears its own flag and sets the next one.
 * Direction and distance to the player or the return point are cached on m_currentBehaviour and
 * refreshed after each move. The particle helpers release any pooled effect they hold before
 * taking a new one.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "States/Enemies/CuerpoACuerpo")]
    public class CuerpoACuerpoEnemyState : EnemyState
    {
         /// <summary>
         /// The layers that DoMeleeAttack's overlap sphere queries. This value is set on the asset
         /// and shared by every enemy using it.
         /// </summary>
         public LayerMask m_layerMask;
        
        #region Public Methods
        
        public CuerpoACuerpoEnemyState() { }

        public override void InitializeState(Enemy enemy)
        {
            // The current position becomes the return point, so each entry into this state moves
            // the enemy's home.
            enemy.m_initialPosition = enemy.transform.position;

            enemy.m_animator.SetBool("IsParado", false);
            enemy.m_animator.SetBool("IsRunning", false);
            enemy.m_animator.SetBool("CanPlayDamageAnimations", enemy.m_data.m_ia.m_detenerseAlRecibirDanyo);

            enemy.m_mirarEnDireccion = enemy.m_currentBehaviour.m_mirarEnDireccion;
            enemy.m_mirarAlJugador = enemy.m_currentBehaviour.m_mirarAlJugador;

            // Every phase flag is reset so that only the approach is active; re-entering
            // mid-attack starts the cycle over.
            enemy.m_isMeleeAttacking = false;
            enemy.m_isAttacking = false;
            enemy.m_hasCharged = false;
            enemy.m_isWaiting = false;
            enemy.m_isReturningToPosition = false;
            enemy.m_isApproachingTarget = true;

            // ApproachToPlayer moves along the cached direction before refreshing it, so the
            // cached direction must exist before the first UpdateState.
            UpdateDirectionToPlayer(enemy);
        }

        /// <summary>
        /// While m_isAttacking is set, nothing here runs. The approach runs first, so an attack it
        /// starts begins its countdown in the same frame. The attack and return phases return
        /// early, so at most one of them runs per frame.
        /// </summary>
        public override void UpdateState(Enemy enemy)
        {
            if (enemy.m_isAttacking) { return; }

            if (enemy.m_isApproachingTarget) { ApproachToPlayer(enemy); }
            if (enemy.m_isMeleeAttacking) { MeleeAttackToPlayer(enemy); return; }

            if (enemy.m_isReturningToPosition) { ReturnToInitialPosition(enemy); return; }
            if (enemy.m_isWaiting) { WaitUntilNextAttack(enemy); }
        }

        /// <summary>
        /// Phases are not reset on resume. The enemy is kept unable to attack if it was running,
        /// waiting or mid-attack; m_canAttack is restored from m_lastAttackPermission when the wait
        /// ends.
        /// </summary>
        public override void ResumeState(Enemy enemy)
        {
            enemy.m_animator.SetBool("CanPlayDamageAnimations", enemy.m_data.m_ia.m_detenerseAlRecibirDanyo);

            if (enemy.m_isApproachingTarget) { enemy.m_animator.SetBool("IsParado", false); }
            if (enemy.m_animator.GetBool("IsRunning") || enemy.m_isWaiting || enemy.m_isMeleeAttacking) { enemy.m_canAttack = false; }

            if (enemy.m_debug) { Debug.Log($"<color=#C2FF86>{enemy.name} reanuda su comportamiento de Cuerpo A Cuerpo</color>"); }

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// When m_rotarHorizontalAlMirarAlJugador is off, y is zeroed, so both motion and distance
        /// stay horizontal. An offset of (3, 2, 4) becomes (3, 0, 4), giving distance 5 and
        /// direction (0.6, 0, 0.8).
        /// </summary>
        private void UpdateDirectionToPlayer(Enemy e)
        {
            e.m_currentBehaviour.m_directionToPlayer = e.m_mainPlayerTransform.position - e.m_transform.position;
            if (!e.m_data.m_ia.m_rotarHorizontalAlMirarAlJugador) { e.m_currentBehaviour.m_directionToPlayer[1] = 0f; }

            e.m_currentBehaviour.m_distanceToPlayer = e.m_currentBehaviour.m_directionToPlayer.magnitude;
            e.m_currentBehaviour.m_directionToPlayer /= e.m_currentBehaviour.m_distanceToPlayer;
        }

        /// <summary>
        /// This uses the same horizontal rule as the player direction, applied to the return point.
        /// </summary>
        private void UpdateDirectionToInitialPosition(Enemy e)
        {
            e.m_currentBehaviour.m_directionToInitialPosition = e.m_initialPosition - e.m_transform.position;
            if (!e.m_data.m_ia.m_rotarHorizontalAlMirarAlJugador) { e.m_currentBehaviour.m_directionToInitialPosition[1] = 0f; }

            e.m_currentBehaviour.m_distanceToInitialPosition = e.m_currentBehaviour.m_directionToInitialPosition.magnitude;
            e.m_currentBehaviour.m_directionToInitialPosition /= e.m_currentBehaviour.m_distanceToInitialPosition;
        }

        private void ApproachToPlayer(Enemy enemy)
        {
            if (enemy.m_animator.GetBool("IsRunning"))
            {
                enemy.m_transform.position += enemy.m_currentBehaviour.m_directionToPlayer * enemy.m_currentIaData.m_runSpeed * Time.deltaTime;
                UpdateDirectionToPlayer(enemy);

                if (enemy.m_currentBehaviour.m_distanceToPlayer < enemy.m_currentBehaviour.m_distanciaParaAtacar)
                {
                    SetRunningParticles(enemy, false);
                    SetMeleeAttackParticles(enemy, true);

                    enemy.m_animator.SetBool("IsRunning", false);
                    enemy.m_animator.SetBool("IsParado", true);
                    enemy.m_isApproachingTarget = false;

                    enemy.m_currentBehaviour.m_remainingTimeToHit = enemy.m_currentBehaviour.m_duracionAnimacionAtacar;
                    // The hit delay is the frame count over 60, doubled. For example,
                    // m_frameParaGolpear 15 gives 0.5 seconds.
                    enemy.m_currentBehaviour.m_timeLeftAtacar = (enemy.m_currentBehaviour.m_frameParaGolpear / 60f) * 2;
                    enemy.m_isMeleeAttacking = true;
                    enemy.m_mirarAlJugador = false;
                    enemy.m_mirarEnDireccion = false;

                    enemy.m_animator.SetTrigger("MeleeAttack");

                    if (enemy.m_debug) { Debug.Log($"¡{enemy.name} comienza su ataque cuerpo a cuerpo! Dura {enemy.m_currentBehaviour.m_remainingTimeToHit}s y ataca en {enemy.m_currentBehaviour.m_timeLeftAtacar}s"); }
                    if (enemy.m_currentBehaviour.m_soundAtCharge != null) { AudioManager.Instance.Play(enemy, enemy.m_currentBehaviour.m_soundAtCharge); }
                    enemy.m_lastAttackPosition = enemy.transform.position;
                }
            }
            else
            {
                enemy.m_transform.position += enemy.m_currentBehaviour.m_directionToPlayer * enemy.m_currentIaData.m_speed * Time.deltaTime;
                UpdateDirectionToPlayer(enemy);

                if (enemy.m_currentBehaviour.m_distanceToPlayer < enemy.m_currentBehaviour.m_distanciaParaEmpezarACorrer)
                {
                    SetRunningParticles(enemy, true);
                    enemy.m_animator.SetBool("IsRunning", true);
                    // The permission is saved before it is cleared so that WaitUntilNextAttack can
                    // restore it after the cycle.
                    enemy.m_lastAttackPermission = enemy.m_canAttack;
                    enemy.m_canAttack = false;

                    if (enemy.m_debug) { Debug.Log($"{enemy.name} empieza a correr (Cuerpo A Cuerpo)"); }
                }
            }
        }

        private void MeleeAttackToPlayer(Enemy enemy)
        {
            enemy.m_currentBehaviour.m_remainingTimeToHit -= Time.deltaTime;

            // The hit lands once, when the elapsed time passes m_timeLeftAtacar. With a duration
            // of 1.2 and a delay of 0.5, it lands when the remaining time drops below 0.7.
            // m_hasCharged stops it from repeating on later frames.
            if (enemy.m_currentBehaviour.m_remainingTimeToHit < (enemy.m_currentBehaviour.m_duracionAnimacionAtacar - enemy.m_currentBehaviour.m_timeLeftAtacar) && !enemy.m_hasCharged)
            {
                enemy.m_hasCharged = true;
                if (enemy.m_debug) { Debug.Log($"¡<color=#ffaf0a>{enemy.name} ataca cuerpo a cuerpo!</color>"); }
                // The damage sphere is centred 0.5 units above the enemy, with a radius one unit
                // larger than the attack distance.
                DoMeleeAttack(enemy, 0.5f, enemy.m_currentBehaviour.m_distanciaParaAtacar + 1f);
                if (enemy.m_currentBehaviour.m_soundAtAttack != null) { AudioManager.Instance.Play(enemy, enemy.m_currentBehaviour.m_soundAtAttack); }
            }

            if (enemy.m_currentBehaviour.m_remainingTimeToHit <= 0f)
            {
                SetMeleeAttackParticles(enemy, false);

                enemy.m_mirarEnDireccion = enemy.m_currentBehaviour.m_orientarEnAnimacionVolver;

                // A return time under 0.1 is replaced by 1.5 seconds. The log below prints
                // m_tiempoVolver, not the value actually used.
                if (enemy.m_currentBehaviour.m_tiempoVolver < 0.1f) { enemy.m_currentBehaviour.m_remainingReturningTime = 1.5f; }
                else { enemy.m_currentBehaviour.m_remainingReturningTime = enemy.m_currentBehaviour.m_tiempoVolver; }

                enemy.m_isMeleeAttacking = false;
                enemy.m_hasCharged = false;
                enemy.m_isReturningToPosition = true;
                enemy.m_animator.SetBool("IsReturning", true);
                enemy.m_animator.SetBool("IsParado", false);
                // The enemy stays immune for the whole return; ReturnToInitialPosition clears this
                // when the timer ends.
                enemy.m_isInmune = true;

                UpdateDirectionToInitialPosition(enemy);

                if (enemy.m_debug) { Debug.Log($"{enemy.name} termina de atacar cuerpo a cuerpo y vuelve al punto de inicio en {enemy.m_currentBehaviour.m_tiempoVolver}s"); }
            }
        }

        /// <summary>
        /// Every collider found with an IDamageable component takes one point of Normal damage. A
        /// target with several colliders inside the sphere is damaged once per collider.
        /// </summary>
        public void DoMeleeAttack(Enemy enemy, float heightOffset, float damageRadius)
        {
            Collider[] hitResults = Physics.OverlapSphere(enemy.transform.position + enemy.transform.up * heightOffset, damageRadius, m_layerMask);

            foreach (var hitResult in hitResults)
            {
                var damageable = hitResult.GetComponent<IDamageable>();
                if (damageable != null)
                {
                    damageable.TakeDamage(DamageType.Normal, 1, 0f, 0);
                }
            }
        }
        /// <summary>
        /// The return is timed, not distance based: it ends when the timer expires whether or not
        /// the enemy reached home. The facing for the wait comes from
        /// m_encararEnEsperaEntreAtaques.
        /// </summary>
        private void ReturnToInitialPosition(Enemy enemy)
        {
            enemy.m_currentBehaviour.m_remainingReturningTime -= Time.deltaTime;

            if (enemy.m_currentBehaviour.m_remainingReturningTime <= 0f)
            {
                enemy.m_isInmune = false;
                enemy.m_isReturningToPosition = false;
                enemy.m_mirarAlJugador = enemy.m_currentBehaviour.m_encararEnEsperaEntreAtaques;
                enemy.m_currentBehaviour.m_remainingWaitingTime = enemy.m_currentBehaviour.m_tiempoEsperaEntreAtaques;
                enemy.m_animator.SetBool("IsReturning", false);
                enemy.m_animator.SetBool("IsParado", true);
                enemy.m_animator.SetBool("IsRunning", false);
                enemy.m_isWaiting = true;

                if (enemy.m_debug) { Debug.Log($"<color=#AC88FF>{enemy.name} para y se espera  (Cuerpo A Cuerpo)</color>"); }
            }
            else
            {
                // The direction is normalized again each frame. Unity returns a zero vector when
                // the difference is too small to normalize, so an enemy that is already home stops
                // moving until the timer ends.
                enemy.m_currentBehaviour.m_directionToInitialPosition = (enemy.m_initialPosition - enemy.m_transform.position).normalized;

                if (enemy.m_currentBehaviour.m_correrAlVolver)
                {
                    enemy.m_transform.position += enemy.m_currentBehaviour.m_directionToInitialPosition * enemy.m_currentIaData.m_runSpeed * Time.deltaTime;
                }
                else
                {
                    enemy.m_transform.position += enemy.m_currentBehaviour.m_directionToInitialPosition * enemy.m_currentIaData.m_speed * Time.deltaTime;
                }

                UpdateDirectionToInitialPosition(enemy);
            }
        }

        /// <summary>
        /// After the wait the approach phase restarts and the attack permission saved when running
        /// began is restored. m_initialPosition is not recaptured, so later returns go back to the
        /// same spot.
        /// </summary>
        private void WaitUntilNextAttack(Enemy enemy)
        {
            enemy.m_currentBehaviour.m_remainingWaitingTime -= Time.deltaTime;

            if (enemy.m_currentBehaviour.m_remainingWaitingTime <= 0f)
            {
                enemy.m_isWaiting = false;
                enemy.m_mirarAlJugador = enemy.m_currentBehaviour.m_mirarAlJugador;
                enemy.m_mirarEnDireccion = enemy.m_currentBehaviour.m_mirarEnDireccion;
                enemy.m_isApproachingTarget = true;
                enemy.InitializeTimerAttack();
                enemy.m_canAttack = enemy.m_lastAttackPermission;
                enemy.m_animator.SetBool("IsParado", false);

                if (enemy.m_debug) { Debug.Log($"{enemy.name} comienza a dirigirse hacia el jugador (Cuerpo A Cuerpo)"); }
            }
        }

        /// <summary>
        /// Any running effect the enemy holds is first detached and disabled, so passing false just
        /// clears it. A new pooled instance gets scale one and the enemy's position before being
        /// parented, so it keeps that world placement and follows the enemy.
        /// </summary>
        private static void SetRunningParticles(Enemy enemy, bool activateParticles)
        {
            if (enemy.m_currentRunningParticles != null)
            {
                enemy.m_currentRunningParticles.transform.SetParent(null);
                enemy.m_currentRunningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                enemy.m_currentRunningParticles = null;
            }

            if (activateParticles && enemy.m_currentBehaviour.m_particlesWhileRunning != null)
            {
                enemy.m_currentRunningParticles = ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesWhileRunning, true);
                enemy.m_currentRunningParticles.transform.SetParent(null);
                enemy.m_currentRunningParticles.transform.localScale = Vector3.one;
                enemy.m_currentRunningParticles.transform.position = enemy.transform.position;
                enemy.m_currentRunningParticles.transform.SetParent(enemy.transform);
            }
        }

        /// <summary>
        /// This works the same way for the attack effect, which is started when the attack begins
        /// and cleared when the attack time runs out.
        /// </summary>
        private static void SetMeleeAttackParticles(Enemy enemy, bool activateParticles)
        {
            if (enemy.m_currentAttackParticles != null)
            {
                enemy.m_currentAttackParticles.transform.SetParent(null);
                enemy.m_currentAttackParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                enemy.m_currentAttackParticles = null;
            }

            if (activateParticles && enemy.m_currentBehaviour.m_particlesAtAttack != null)
            {
                enemy.m_currentAttackParticles = ObjectPoolingManager.Instance.GetObject(enemy.m_currentBehaviour.m_particlesAtAttack, true);
                enemy.m_currentAttackParticles.transform.SetParent(null);
                enemy.m_currentAttackParticles.transform.localScale = Vector3.one;
                enemy.m_currentAttackParticles.transform.position = enemy.transform.position;
                enemy.m_currentAttackParticles.transform.SetParent(enemy.transform);
            }
        }
        #endregion
    }
}
