/*
 * Starts the controls test from the main menu. The first selection blocks any repeat, unfocuses
 * the screen and fades to black. When the fade finishes, it stores a fixed character as player 1,
 * flags the level order to prepare the controls test level, and loads the "Loading" scene.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Velberen.Plugins.Utils;
using DG.Tweening;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;

namespace Velberen.ZPIW.UI
{
    public class ProbarControlOption : SimpleOption
    {
        public GameObject m_momotaroPlayer1;
        [SerializeField]
        GlobalGameStats m_globalGameStats;
        private bool m_justSelected;
        MainMenuManager m_mainMenuManager;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            // The cast yields null if the controller is not a MainMenuManager, and DoSelect uses
            // it for the fade.
            m_mainMenuManager = m_mainController as MainMenuManager;
        }

        protected override void DoSelect(int playerId = 0)
        {

            if (!m_justSelected)
            {
                m_justSelected = true;
                m_navigationScreen.IsFocused = false;
                m_mainMenuManager.m_fade.Fade(Color.clear, Color.black, 0.5f);
                m_mainMenuManager.m_fade.OnFinishFade += delegate ()
                {
                    m_globalGameStats.m_player1Character = m_momotaroPlayer1;
                    m_globalGameStats.m_currentLevelOrderLine.m_prepareForTestControlsLevel = true;
                    SceneManager.LoadScene("Loading");
                };
            }
        }
    }
}
