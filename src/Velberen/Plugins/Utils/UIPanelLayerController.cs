/*
 * Panel layer that passes show and hide straight to each screen's controller and keeps no current
 * screen or history, so showing one panel does not hide another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public class UIPanelLayerController : AUILayerController<IUIScreenController>
    {
        public override void ShowScreen(IUIScreenController screen)
        {
            GetScreenController(screen).Show();
        }

        public override void ShowScreen<P>(IUIScreenController screen, P properties)
        {
            GetScreenController(screen).Show(properties);
        }

        public override void HideScreen(IUIScreenController screen)
        {
            GetScreenController(screen).Hide();
        }

        public override void Initialize(UIMainController mainController)
        {
            // The base runs first, then every registered screen is initialized with the main
            // controller and this layer, logging its name.
            base.Initialize(mainController);

            List<IUIScreenController> screenControllers = m_screenControllers.Values.ToList();
            for (int i = 0; i < screenControllers.Count; i++)
            {
                Debug.Log("<color=orange>Inicializo " + (screenControllers[i] as AUIScreenController<IScreenProperties>).name + "</color>");
                (screenControllers[i] as AUIScreenController<IScreenProperties>).Initialize(m_mainController, this);
            }
        }
    }
}
