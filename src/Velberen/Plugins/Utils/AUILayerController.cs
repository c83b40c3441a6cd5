/*
 * Generic base for a UI layer that finds screen controllers of type S on its direct children,
 * registers them by name, and shows or hides them by id through abstract methods that subclasses
 * supply. Each successful TryShowScreen adds the id to a bounded history, and
 * TryShowPreviousScreen uses that history to go back. Initialize must run before any other call,
 * since it sets the main controller and creates the history.
 */
using Velberen.Plugins.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public abstract class AUILayerController<S> : MonoBehaviour where S : IUIScreenController
    {
        protected UIMainController m_mainController;
        protected Dictionary<string, S> m_screenControllers = new Dictionary<string, S>();

        public List<string> m_screenHistorial;
        public int m_historialCapacity = 10;

        public abstract void ShowScreen(S screen);
        public abstract void ShowScreen<P>(S screen, P properties) where P : IScreenProperties;

        public abstract void HideScreen(S screen);


        public virtual void Initialize(UIMainController mainController)
        {
            m_mainController = mainController;
            m_screenHistorial = new List<string>();

            // AddToHistorial reads this Capacity as the history limit.
            m_screenHistorial.Capacity = m_historialCapacity;
            
            for (int i = 0; i < transform.childCount; i++)
            {
                S screen = transform.GetChild(i).GetComponent<S>();

                if (screen != null)
                {
                    // Only direct children are searched, and a child without an S component is
                    // skipped.
                    TryRegisterScreen((screen as AUIScreenController<IScreenProperties>).name, screen);
                }
            }
        }

        public void TryRegisterScreen(string id, S screen)
        {
            // Dictionary.Add throws if two screens register the same id.
            m_screenControllers.Add(id, screen);
        }

        public AUIScreenController<IScreenProperties> GetScreenController(IUIScreenController screen)
        {
            return screen as AUIScreenController<IScreenProperties>;
        }
        
        public List<S> GetAllScreens()
        {
            return m_screenControllers.Values.ToList();
        }
        
        /// <summary>
        /// An unknown id logs a warning and returns null instead of throwing.
        /// </summary>
        public AUIScreenController<IScreenProperties> GetScreenController(string screenId) {
            if (m_screenControllers.ContainsKey(screenId)) {
                return m_screenControllers[screenId] as AUIScreenController<IScreenProperties>;
            }

            Debug.LogWarning("No se ha podido devolver la pantalla " + screenId + " porque no existe");
            return null;
        }

        public bool TryShowPreviousScreen(int previousAmount = 2, IScreenProperties properties = null)
        {
            // The default 2 skips the current screen, which is the last entry, and reaches the one
            // before it. Example: with history [A, B, C], index 1 gives B. Showing B appends it,
            // making [A, B, C, B], so the next call goes to C, not A.
            int i = m_screenHistorial.Count - previousAmount;

            if (i >= 0)
            {
                Debug.Log(m_screenHistorial[i]);

                return TryShowScreen(m_screenHistorial[i], properties);
            }
            Debug.LogWarning("Índice " + i + " fuera del rango 0 - " + (m_screenHistorial.Count - 1));
            return false;
        }
        

        public bool TryShowScreen(string screenId, IScreenProperties properties = null)
        {
            if (m_screenControllers.ContainsKey(screenId))
            {
                if (properties != null)
                {
                    ShowScreen<IScreenProperties>(m_screenControllers[screenId], properties);
                }
                else
                {
                    ShowScreen(m_screenControllers[screenId]);
                }

                // Only successful shows are recorded, and hiding a screen never removes history
                // entries.
                AddToHistorial(screenId);
                return true;
            }

            Debug.LogWarning("No se ha podido mostrar la pantalla " + screenId + " porque no existe");
            return false;
        }

        public bool TryHideScreen(string screenId)
        {
            if (m_screenControllers.ContainsKey(screenId))
            {
                HideScreen(m_screenControllers[screenId]);
                return true;
            }

            Debug.LogWarning("No se ha podido esconder la pantalla " + screenId + " porque no existe");
            return false;
        }


        public void AddToHistorial(string id)
        {
            // The oldest entry is dropped first, so the count never passes the capacity set in
            // Initialize. Example: with capacity 10 and ten entries, adding an eleventh removes
            // the first.
            if (m_screenHistorial.Count >= m_screenHistorial.Capacity)
            {
                m_screenHistorial.RemoveAt(0);
            }
            m_screenHistorial.Add(id);
        }
    }
}
