using Velberen.Plugins.Utils;
using Rewired;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// This screen only moves focus left and right; the options themselves listen for Confirm.
    /// </summary>
    public class ContinueGameOverDialog : UINavigationScreen
    {
        #region AUIScreenContoller Methods

        /// <summary>
        /// Called when the Screen is opened
        /// </summary>
        /// <param name="mainController">The comtroller that has instantiated this Screen</param>
        /// <param name="layerController">The controller of the layer</param>
        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            // The base initialization runs first so m_playersInput is filled before the map states
            // are set.
            base.Initialize(mainController, layerController);
            SetInputMapsState();
        }

        #endregion

        #region AUINavigationScreen Methods

        /// <summary>
        /// Called to init the inputs
        /// </summary>
        protected override void InitInput()
        {
            // The handlers are added per player, so both players can navigate.
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed, "Right");

                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed, "Left");
            }
        }

        /// <summary>
        /// Called when the Screen is disabled
        /// </summary>
        protected override void DisableInput()
        {
            // The same handlers are removed as were added in InitInput, so repeated open and close
            // cycles do not stack duplicates.
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
            }
        }

        /// <summary>
        /// NComprobación del tipo de mapeo que contiene cada usuario para comprobar si menú o in-game tienen que estar activos
        /// </summary>
        private void SetInputMapsState()
        {
            // The menu maps are enabled only for players who already have in-game maps, which lets
            // them steer this dialog during play.
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // If the player contains in game controller maps...
                if (m_playersInput[i].controllers.maps.ContainsMapInCategory(1))
                {
                    // Then enables the menu maps of them
                    foreach (ControllerMap m in m_playersInput[i].controllers.maps.GetAllMapsInCategory("Menu"))
                    {
                        m.enabled = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Called when the key to pass to the next item is pressed
        /// </summary>
        /// <param name="data">The event data</param>
        private void ToNextOption(InputActionEventData data)
        {
            //If (true) you are pressing the option right
            IncreaseIndex(1, data.playerId);
        }

        /// <summary>
        /// Called when the key to pass to the front item is pressed
        /// </summary>
        /// <param name="data">The event data</param>
        private void ToPreviousOption(InputActionEventData data)
        {
            //If (true) you are pressing the option left
            DecreaseIndex(1, data.playerId);
        }


        #endregion
    }
}
