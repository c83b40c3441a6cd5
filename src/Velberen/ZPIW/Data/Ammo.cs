/*
 * An asset holding an ammo count. Adds and sets clamp the count to 0..m_maxAmmo, and each RestAmmo
 * spends one unless infinite mode is on. CheckAmmo tells whether ammo remains or is infinite, and
 * SetAmmoToDefault turns infinite mode off and restores the default.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Ammo")]
    public class Ammo : ScriptableObject
    {
        #region Serialized
        [SerializeField] private int m_currentAmmo = 0;
        [SerializeField] private IntReference m_defaultAmmo;
        [SerializeField] private IntReference m_maxAmmo;

        [SerializeField] private BoolReference m_infinite;
        #endregion

        #region Properties
        public int CurrentAmmo { get { return m_currentAmmo; } }

        public bool Infinite
        {
            get { return m_infinite.Value; }
            set { m_infinite.Value = value; }
        }
        #endregion

        #region Public Methods
        public void AddAmmo(int amount)
        {
            // For example, with 3 ammo and a max of 5, adding 4 gives 5 and adding -10 gives 0.
            m_currentAmmo = Mathf.Clamp(m_currentAmmo + amount, 0, m_maxAmmo.Value);
        }

        public void SetAmmo(int amount)
        {
            m_currentAmmo = Mathf.Clamp(amount, 0, m_maxAmmo.Value);
        }

        public void SetAmmoToDefault()
        {
            Infinite = false;
            // The default value is not clamped to the maximum.
            m_currentAmmo = m_defaultAmmo.Value;
        }

        public void RestAmmo()
        {
            // Stops at 0, and in infinite mode the count is left untouched.
            if (!m_infinite.Value)
                if (m_currentAmmo > 0)
                    m_currentAmmo -= 1;
        }

        public bool CheckAmmo()
        {
            return m_currentAmmo > 0 || m_infinite;
        }
        #endregion
    }
}
