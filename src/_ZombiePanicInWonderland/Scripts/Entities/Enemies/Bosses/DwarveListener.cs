/*
 * Watches the attached enemy each frame and, once per enable, reports its death to the assigned
 * PrincipeCelebracion by game-object name. The registered flag is then cleared so the report is
 * not repeated.
 */
using Velberen.ZPIW.Entities;
using UnityEngine;
using Velberen.ZPIW.Entities.Enemies;


namespace _ZombiePanicInWonderland.Scripts.Entities.Enemies.Bosses
{
    public class DwarveListener : MonoBehaviour
    {
        public PrincipeCelebracion m_principe;
        public Enemy m_enemy;

        private bool m_registered;

        private void OnEnable()
        {
            m_enemy = GetComponent<Enemy>();
            m_registered = true;
        }

        private void Update()
        {
            if (m_enemy.m_isDead && m_registered)
            {
                m_principe.OnDwarveDie(this.gameObject.name);
                m_registered = false;
            }
        }
    }
}
