/*
 * Menu option that records on selection whether two-player mode should be on, and recolours its
 * label when focus changes.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class ChangeMultiplayerModeOption : SimpleOption
    {
        #region Panels Parameters
        [Title("Panels Parameters")]
        public MainMenuManager m_mainMenuManager;
        public bool m_enablesMultiplayer;
        #endregion
        #region Private Variables
        private ChangeMultiplayerModeDialog m_changeMultiplayerModeDialog;
        #endregion

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            // The `as` cast leaves this field null when the option sits on any other screen type.
            m_changeMultiplayerModeDialog = navigationScreen as ChangeMultiplayerModeDialog;
        }

        protected override void DoSelect(int playerId = 0)
        {
            // The flag is written before the base selection runs, so anything base DoSelect
            // triggers already sees the chosen mode.
            m_mainMenuManager.m_2PModeEnabled = m_enablesMultiplayer;
            base.DoSelect(playerId);
        }

        protected override void OnFocus()
        {
            base.OnFocus();

            // Colours change only when m_changesTextColorAtFocus is set, and the base focus logic
            // runs first either way.
            if (m_changesTextColorAtFocus)
            {
                m_optionLabel.color = m_focusedColor;
            }
        }

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            if (m_changesTextColorAtFocus)
            {
                m_optionLabel.color = m_unfocusedColor;
            }
        }
    }
}
