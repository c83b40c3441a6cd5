/*
 * Copies the sprite held in a SpriteVariable onto the Image on the same object at Start.
 * ChangePortrait can be called again later to pick up a changed sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Utils;


using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.UI
{
    public class PlayerPortraitUI : MonoBehaviour
    {
        [SerializeField]
        private SpriteVariable m_portrait;

        #region Private Fields
        private Image m_image; 
        #endregion

        #region Unity methods
        private void Start()
        {
            // The object needs an Image component, because ChangePortrait assigns to the sprite of
            // whatever GetComponent returns.
            m_image = GetComponent<Image>();

            ChangePortrait();
        }
        #endregion

        #region Public Methods
        public void ChangePortrait()
        {
            m_image.sprite = m_portrait.Value;
        }
        #endregion
    }
}
