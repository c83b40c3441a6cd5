/*
 * Dialog layer that tracks one current screen: showing a different screen hides the current one,
 * shows the new one and pushes it onto a history stack. Initialize must run before showing, as it
 * creates that stack and initializes every registered screen with the main controller and this
 * layer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public class UIDialogLayerController : AUILayerController<IUIScreenController>
    {
        private Stack<IUIScreenController> m_history = default;

        public IUIScreenController m_currentScreen = default;

        public override void ShowScreen(IUIScreenController screen)
        {
            // Showing the screen that is already current only gives it focus again, and only when
            // it is a navigation screen.
            if (m_currentScreen == screen)
            {
                if (m_currentScreen is UINavigationScreen)
                {
                    (m_currentScreen as UINavigationScreen).IsFocused = true;
                }

                return;
            }

            if (m_currentScreen != null)
            {
                GetScreenController(m_currentScreen).Hide();
            }
            
            GetScreenController(screen).Show();
            PushScreenToHistory(screen);
            m_currentScreen = screen;
        }

        /// <summary>
        /// Shows with properties but leaves the current screen and the history unchanged.
        /// </summary>
        public override void ShowScreen<P>(IUIScreenController screen, P properties)
        {
            GetScreenController(screen).Show(properties);
        }

        public override void HideScreen(IUIScreenController screen)
        {
            m_currentScreen = null;
            GetScreenController(screen).Hide();
        }

        public override void Initialize(UIMainController mainController)
        {
            base.Initialize(mainController);
            m_history = new Stack<IUIScreenController>();

            List<IUIScreenController> screenControllers = m_screenControllers.Values.ToList();
            for (int i = 0; i < screenControllers.Count; i++)
            {
                (screenControllers[i] as AUIScreenController<IScreenProperties>).Initialize(m_mainController, this);
            }
        }

        public bool WasPreviousDialog(string dialogId)
        {
            if (m_history.Count > 0)
            {
                // The top of the stack is the last screen pushed by ShowScreen; it is matched
                // against the id by object name.
                return (m_history.Peek() as AUIScreenController<IScreenProperties>).name.Equals(dialogId);
            }

            return false;
        }

        private void PushScreenToHistory(IUIScreenController screen)
        {
            m_history.Push(screen);
        }
    }
}
