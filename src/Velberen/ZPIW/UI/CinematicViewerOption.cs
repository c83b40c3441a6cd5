/*
 * A selectable menu entry that, when chosen, asks the cinematic viewer screen it belongs to to
 * load the cinematic matching its stored id.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Velberen.ZPIW.UI
{
    public class CinematicViewerOption : SimpleOption
    {
        public int m_cinematicId;
        public string m_cinematicTextId;

        CinematicViewerPanel m_cinematicViewerPanel;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            // The owning screen is kept as a CinematicViewerPanel so DoSelect can call
            // LoadCinematic on it.
            m_cinematicViewerPanel = navigationScreen as CinematicViewerPanel;
        }

        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);

            // The inherited selection logic runs first, and then the panel locks the menu and
            // starts the scene change.
            m_cinematicViewerPanel.LoadCinematic(m_cinematicId);
        }
    }
}
