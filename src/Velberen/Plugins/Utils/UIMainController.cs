/*
 * Root of the UI that owns a dialog layer and a panel layer and routes screen requests by id to
 * them. Awake initializes both layers and then, when m_showsScreenOnInit is set, shows
 * m_initialScreenName. For lookup, show and hide, the dialog layer is asked first and the panel
 * layer only when the dialog layer is absent or does not handle the id; history calls go to a
 * single layer with no null check.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public class UIMainController : MonoBehaviour
    {
        public UIDialogLayerController m_dialogLayerController = default;
        public UIPanelLayerController m_panelLayerController = default;
        [ShowIf("m_showsScreenOnInit")]
        public string m_initialScreenName = default;
        public bool m_showsScreenOnInit = true;

        protected void Awake()
        {
            Debug.Log(name + " inicializa jerarquía UI");
            Initialize();
        }

        /// <summary>
        /// Layers are initialized before the initial screen is shown, so the screens they register
        /// can be found by id.
        /// </summary>
        protected virtual void Initialize()
        {
            if (m_dialogLayerController != null)
            {
                m_dialogLayerController.Initialize(this);
            }

            if (m_panelLayerController != null)
            {
                Debug.Log(name + " inicializa el controlador " + m_panelLayerController.name);
                m_panelLayerController.Initialize(this);
            }

            if (m_showsScreenOnInit)
            {
                ShowScreen(m_initialScreenName);
            }
        }

        public AUIScreenController<IScreenProperties> GetScreen(string screenId)
        {
            // When both layers hold the same id, the dialog layer's screen is returned; null comes
            // back when neither has it.
            if (m_dialogLayerController != null && m_dialogLayerController.GetScreenController(screenId) != null)
            {
                return m_dialogLayerController.GetScreenController(screenId); 
            }

            if (m_panelLayerController != null && m_panelLayerController.GetScreenController(screenId) != null)
            {
                return m_panelLayerController.GetScreenController(screenId);
            }

            return null;
        }

        public List<AUIScreenController<IScreenProperties>> GetAllScreens()
        {
            // Dialog screens come first, then panel screens; an entry that is not an
            // AUIScreenController<IScreenProperties> is added as null by the as cast.
            var screens = new List<AUIScreenController<IScreenProperties>>();

            if (m_dialogLayerController != null)
            {
                List<IUIScreenController> dialogScreens = m_dialogLayerController.GetAllScreens();

                for (int i = 0; i < dialogScreens.Count; i++)
                {
                    screens.Add(dialogScreens[i] as AUIScreenController<IScreenProperties>);
                }
            }

            if (m_panelLayerController != null)
            {
                List<IUIScreenController> panelScreens = m_panelLayerController.GetAllScreens();

                for (int i = 0; i < panelScreens.Count; i++)
                {
                    screens.Add(panelScreens[i] as AUIScreenController<IScreenProperties>);
                }
            }

            return screens;
        }


        public virtual void ShowScreen(string screenId, IScreenProperties properties = null)
        {
            // The panel layer is tried only when TryShowScreen on the dialog layer returns false.
            if (m_dialogLayerController != null && m_dialogLayerController.TryShowScreen(screenId, properties))
            {
                return;
            }

            if (m_panelLayerController != null)
            {
                Debug.Log("Enseño " + screenId);
                m_panelLayerController.TryShowScreen(screenId, properties);
            }
        }

        public bool WasPreviousDialog(string dialogId)
        {
            // Requires m_dialogLayerController to be assigned, as it is called without a null
            // check.
            return m_dialogLayerController.WasPreviousDialog(dialogId);
        }

        public virtual void ShowPreviousDialogScreen(int previousAmount = 2, IScreenProperties properties = null)
        {
            Debug.Log("Enseño la anterior");
            // previousAmount is passed through unchanged; it defaults to 2 here but has no default
            // for panels.
            m_dialogLayerController.TryShowPreviousScreen(previousAmount, properties);
        }

        public virtual void ShowPreviousPanelScreen(int previousAmount, IScreenProperties properties = null)
        {
            m_panelLayerController.TryShowPreviousScreen(previousAmount, properties);
        }

        public virtual void HideScreen(string screenId)
        {
            // As with showing, the panel layer gets the id only when the dialog layer does not
            // hide it.
            if (m_dialogLayerController != null && m_dialogLayerController.TryHideScreen(screenId))
            {
                return;
            }

            if (m_panelLayerController != null)
            {
                Debug.Log("Escondo " + screenId);
                m_panelLayerController.TryHideScreen(screenId);
            }
        }
    }
}
