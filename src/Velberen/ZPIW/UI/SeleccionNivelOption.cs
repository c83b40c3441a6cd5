/*
 * Selecting this option runs the base selection, marks the flow as arcade level selection through
 * a shared BoolVariable, and opens the screen named after the multiplayer mode dialog object.
 */
using Velberen.Plugins.Utils;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SeleccionNivelOption : SimpleOption
    {
        [TitleAttribute("Multiplayer parameters")]
        public ChangeMultiplayerModeDialog m_changeMultiplayerModeDialog;
        [TitleAttribute("Previous fields")]
        [SerializeField]
		BoolVariable m_isArcadeLevelSelection;

        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);

            //Indica que estamos seleccionando nivel en el Arcade
            m_isArcadeLevelSelection.Value = true;
            m_mainController.ShowScreen(m_changeMultiplayerModeDialog.name);
        }
    }
}
