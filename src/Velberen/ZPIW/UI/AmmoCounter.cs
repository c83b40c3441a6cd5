/*
 * Shows the current count of an Ammo asset in the Text on the same object, or an infinity sign
 * when that ammo is flagged Infinite. Start draws it once, and later updates come from outside
 * callers of SetCurrentAmmoInText.
 */
using UnityEngine;
using UnityEngine.UI;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class AmmoCounter : MonoBehaviour
    {
        public Ammo m_ammo;
        #region Private Fields
        private Text m_text;
        #endregion
        #region Unity methods
        private void Start()
        {
            m_text = GetComponent<Text>();
            SetCurrentAmmoInText();
        }
        #endregion
        #region Public methods
        public void SetCurrentAmmoInText()
        {
            // The Infinite check comes first, so an infinite ammo never shows its stored count.
            if (m_ammo.Infinite)
            {
                m_text.text = "∞";
                return;
            }

            m_text.text = m_ammo.CurrentAmmo.ToString();
        }
        #endregion
    }
}
