/*
 * While this component is enabled, every ammo asset in m_playerAmmo is infinite, and disabling the
 * component sets each one back to finite.
 */
namespace Velberen.ZPIW.Managers
{
    using UnityEngine;
    using Data;

    public class ControlTestManager : MonoBehaviour
    {
        public Ammo[]   m_playerAmmo;

        private void OnEnable()
        {
            for (var i = 0; i < m_playerAmmo.Length; i++)
            {
                m_playerAmmo[i].Infinite = true;
            }
        }

        private void OnDisable()
        {
            for(int i=0;i<m_playerAmmo.Length;i++)
            {
                m_playerAmmo[i].Infinite = false;
            }
        }
    }
}
