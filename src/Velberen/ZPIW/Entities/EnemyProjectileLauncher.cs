/*
 * Animator state behaviour that fires an enemy's projectile once per visit to its state, after a
 * set time has passed. Other code must call InitializeEnemyProjectileLauncher and assign
 * m_currentProjectile first. OnStateEnter starts the timer and fires at once when the target time
 * is 0, OnStateUpdate adds frame time and fires when the target is reached, and OnStateExit resets
 * the timer and the launched flag. A launch detaches the projectile and starts its parabolic
 * flight toward the enemy's player target, along with pooled copies for any additional
 * projectiles, which are offset sideways.
 */
using UnityEngine;
using PelvaNix;
using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Entities
{
    public class EnemyProjectileLauncher : StateMachineBehaviour
    {
        private ProjectilesManager m_projectilesManager;
        private Velberen.ZPIW.Utils.ProyectilAdicional[] m_proyectilesAdicionales;

        /// <summary>
        /// Measured in seconds, because it is compared against the summed Time.deltaTime.
        /// </summary>
        [HideInInspector] public float m_targetFrameTime;
        [HideInInspector] public EnemyProyectile m_currentProjectile;

        private Enemy m_enemy;
        private float m_currentFrameTime;
        private float m_launchAngle;
        private float m_projectileSpeed;
        private float m_rotationSpeed;
        private float m_initialFrame;

        private string m_rotationAxis;
        private bool m_alignDirection;
        private bool m_projectileLaunched;
        private bool m_zigzag;
        private bool m_debug;

        public void InitializeEnemyProjectileLauncher(float targetFrame, float launchAngle, float projectileSpeed, float rotationSpeed, string rotationAxis, bool alignDirection, bool zigzag, Enemy enemy, ProjectilesManager projectilesManager, Velberen.ZPIW.Utils.ProyectilAdicional[] proyectilesAdicionales = null, bool debug = false)
        {
            m_currentFrameTime = 0;
            m_targetFrameTime = targetFrame;
            m_launchAngle = launchAngle;
            m_projectileSpeed = projectileSpeed;
            m_rotationSpeed = rotationSpeed;
            m_rotationAxis = rotationAxis;
            m_alignDirection = alignDirection;
            m_zigzag = zigzag;
            m_enemy = enemy;
            m_projectilesManager = projectilesManager;
            m_proyectilesAdicionales = proyectilesAdicionales;
            m_debug = debug;
        }
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_currentFrameTime += Time.deltaTime;
            // The launched flag limits firing to once per visit; only OnStateExit clears it.
            if(m_currentFrameTime >= m_targetFrameTime && !m_projectileLaunched)
            {
                LaunchProjectile(stateInfo);
            }
        }

        private void LaunchProjectile(AnimatorStateInfo stateInfo)
        {
            // When no projectile is assigned, nothing is launched and m_projectileLaunched stays
            // false, so every later update tries again and logs only in debug mode.
            if (m_currentProjectile != null)
            {
                if (m_debug)
                {
                    Debug.Log(m_enemy.name + " lanza proyectil " + m_currentProjectile.name + " al llegar al " + (stateInfo.normalizedTime * 100f) + "%");
                }
                m_projectileLaunched = true;
                m_currentProjectile.gameObject.SetActive(true);
                if (m_zigzag)
                {
                    // In zigzag mode the projectile is moved to the enemy first; otherwise it
                    // launches from wherever it already sits.
                    m_currentProjectile.transform.position = m_enemy.transform.position;
                }
                // Moving it to the scene root means the enemy's later movement no longer carries
                // the projectile along.
                m_currentProjectile.transform.SetParent(null);
                // The target is computed once and shared by the main projectile and every extra
                // one.
                Vector3 playerTargetPosition = m_enemy.GetTargetPlayerPosition(true);
                if (m_proyectilesAdicionales != null)
                {
                    for (var i = 0; i < m_proyectilesAdicionales.Length; i++)
                    {
                        // Each extra projectile draws a random offset between the x and y of its
                        // m_offset. For example, (-1, 1) aims anywhere from one unit left to one
                        // unit right of the target along world X.
                        var offsetAddicional = UnityEngine.Random.Range(m_proyectilesAdicionales[i].m_offset.x, m_proyectilesAdicionales[i].m_offset.y);

                        // Copies come from the pool, using the main projectile's object as the
                        // source, and start at its current position and rotation.
                        var otherProyectile = ObjectPoolingManager.Instance.GetObject(m_currentProjectile.gameObject, true);
                        otherProyectile.transform.position = m_currentProjectile.transform.position;
                        otherProyectile.transform.rotation = m_currentProjectile.transform.rotation;
                        otherProyectile.GetComponent<EnemyProyectile>().StartParabolicLaunch(m_launchAngle, m_projectileSpeed, playerTargetPosition + offsetAddicional * Vector3.right, m_rotationSpeed, m_rotationAxis, m_alignDirection, m_projectilesManager, m_enemy);
                    }
                }
                m_currentProjectile.StartParabolicLaunch(m_launchAngle, m_projectileSpeed, playerTargetPosition, m_rotationSpeed, m_rotationAxis, m_alignDirection, m_projectilesManager, m_enemy);
            }
            else
            {
                if (m_debug)
                {
                    Debug.Log("<color=red>" + m_enemy.name + " tiene su proyectil como nulo</color>");
                }
            }
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Clearing both values here lets the state fire again the next time it is entered.
            m_currentFrameTime = 0;
            m_projectileLaunched = false;
        }
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Starts at the entering frame's delta rather than 0, so that frame's time counts
            // toward the target. A target of exactly 0 fires here and sets the launched flag, so
            // updates do not fire again.
            m_currentFrameTime = Time.deltaTime;
            if(m_targetFrameTime == 0)
            {
                if (m_debug)
                {
                    Debug.Log(m_enemy.name + " lanza su proyectil en el primer frame");
                }
                LaunchProjectile(stateInfo);
            }
        }
    }
}
