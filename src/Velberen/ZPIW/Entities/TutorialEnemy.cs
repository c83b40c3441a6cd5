/*
 * Holds back normal level flow while a tutorial enemy is present and restores it once that enemy
 * leaves or dies. On enable it sets the animator's ArcadeMode flag. In Historia mode it also turns
 * off enemy spawning and time counting. Update polls the Enemy component and calls
 * ResumeNormalLevelBehaviour once per enable. That method turns both flags back on in Historia
 * mode and starts the level music in any mode.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(Enemy))]
    public class TutorialEnemy : MonoBehaviour
    {
        public bool m_debug;
        public GlobalGameStats m_globalGameStats;
        public BoolVariable m_canSpawnEnemies;
        public BoolVariable m_canCountTime;
        
        private Enemy m_enemy;
        private bool m_tutorialEnemyActive;

        private void OnEnable()
        {
            InitializeTutorialEnemy();
        }

        private void Update()
        {
            // The active flag is cleared before resuming, so the resume runs once; a later
            // re-enable arms it again.
            if (m_tutorialEnemyActive)
            {
                // Leaving is checked before death, so if both are true only the leave message is
                // logged; the resume happens once either way.
                if (m_enemy.m_isGoingAway)
                {
                    if (m_debug)
                    {
                        Debug.Log("El enemigo tutorial se va de escena");
                    }

                    m_tutorialEnemyActive = false;
                    
                    ResumeNormalLevelBehaviour();
                }
                else if (m_enemy.m_isDead)
                {
                    if (m_debug)
                    {
                        Debug.Log("El enemigo tutorial muere");
                    }
                    
                    m_tutorialEnemyActive = false;
                    
                    ResumeNormalLevelBehaviour();
                }
            }
        }

        private void InitializeTutorialEnemy()
        {
            m_enemy = GetComponent<Enemy>();

            m_tutorialEnemyActive = true;
            
            // ArcadeMode is true for every game mode except Historia.
            m_enemy.m_animator.SetBool("ArcadeMode", m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia);

            if(m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                m_canSpawnEnemies.Value = false;
                
                m_canCountTime.Value = false;
            }
        }

        /// <summary>
        /// Public and callable from elsewhere; it does not clear m_tutorialEnemyActive, so Update
        /// may still call it again when the enemy leaves or dies.
        /// </summary>
        public void ResumeNormalLevelBehaviour()
        {
            if(m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                m_canSpawnEnemies.Value = true;
                
                m_canCountTime.Value = true;
            }
            
            LevelManager.Instance.PlayLevelMusic();
        }
    }
}
