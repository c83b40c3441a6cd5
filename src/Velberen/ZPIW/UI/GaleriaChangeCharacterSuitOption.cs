/*
 * Option that clears the gallery dialog's IsFocused flag when selected. The dialog is the
 * navigation screen this option is initialized with.
 */
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class GaleriaChangeCharacterSuitOption : SimpleOption
    {
        private GaleriaDialog m_galeriaDialog;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            // The `as` cast gives null if that screen isn't a GaleriaDialog, and DoSelect would
            // then throw.
            m_galeriaDialog = m_navigationScreen as GaleriaDialog;
        }

        protected override void DoSelect(int playerId = 0)
        {
            m_galeriaDialog.IsFocused = false;
        }
    }
}
