/*
 * Replaces this object's Image sprite with m_japaneseLogo once at start when the current language
 * equals "ja". Otherwise the sprite set in the scene stays, and later language changes are not
 * picked up.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class ZPIWLogoBehaviour : MonoBehaviour
    {
        public Sprite m_japaneseLogo;
        public StringVariable m_currentLanguage;

        private void Start()
        {
            if (m_currentLanguage.Value.Equals("ja"))
            {
                GetComponent<Image>().sprite = m_japaneseLogo;
            }
        }
    }
}
