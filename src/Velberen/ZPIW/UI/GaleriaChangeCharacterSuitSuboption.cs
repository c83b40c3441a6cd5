/*
 * Suit entry in the gallery suit panel. Selecting it runs the base selection, gives focus back to
 * the gallery dialog and hides the panel it sits on, reversing what
 * GaleriaChangeCharacterSuitOption did.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class GaleriaChangeCharacterSuitSuboption : SimpleOption
    {
        [SerializeField] private GaleriaDialog m_galeriaDialog = null;
        public int m_suitId = 0;

        private SelectGallerySuitPanel m_gallerySuitPanel;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            // The `as` cast gives null if the owning screen isn't a SelectGallerySuitPanel, and
            // DoSelect would then throw on Hide.
            m_gallerySuitPanel = m_navigationScreen as SelectGallerySuitPanel;
        }

        protected override void DoSelect(int playerId = 0)
        {
            Debug.Log("Paso por aquí!");

            base.DoSelect(playerId);

            // Focus is restored before the panel hides, so the dialog is already active once the
            // panel is gone.
            m_galeriaDialog.IsFocused = true;
            m_gallerySuitPanel.Hide();
        }
    }
}
