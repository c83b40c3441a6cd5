/*
 * Gallery suit list navigated with Up and Down. On Initialize, every option whose object name is
 * not an unlocked suit in m_suitsContainer is greyed out and dropped from navigation. Back opens
 * "GaleriaDialog" and hides this panel.
 */
using Rewired;
using System.Collections.Generic;
using System.Linq;
using Velberen.Plugins.Utils;
using UnityEngine;
using Velberen.ZPIW.Data;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// Reliza las validaciones necesarias para que sólo se habiliten los trajes con el personaje Sakuna desbloqueado
    /// así como aquellos particulares que son desbloqueables
    /// </summary>
    public class SelectGallerySuitPanel : UINavigationScreen
    {
        [TitleAttribute("Other")]
        [SerializeField]
        CharacterSuitsState m_suitsContainer;

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            LockOptionsNotAvailable();
        }

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
                m_playersInput[i].AddInputEventDelegate(HideOnBack, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Removal matches on the delegate alone, clearing the handlers InitInput added.
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(HideOnBack);
            }
        }

        void ToNextOption(InputActionEventData data)
        {
            IncreaseIndex(1, data.playerId);
        }

        void ToPreviousOption(InputActionEventData data)
        {
            DecreaseIndex(1, data.playerId);
        }

        void HideOnBack(InputActionEventData data)
        {
            m_mainController.ShowScreen("GaleriaDialog");
            Hide();
        }

        void LockOptionsNotAvailable()
        {
            // Grey applied to locked suits, which stay visible but can no longer be reached.
            Color colors = new Color(0.7f, 0.7f, 0.7f);
            List <AUIOption> options = m_options.ToList();
            for (int i = 0; i < options.Count; i++)
            {
                // The lookup uses the option object's name, so each option must be named after its
                // suit.
                if (!m_suitsContainer.IsSuitUnlocked(options[i].name))
                {
                    // The option object must carry an Image for the dimming.
                    options[i].GetComponent<Image>().color = colors;
                    options.RemoveAt(i);
                    // Stepping back makes the loop check the element that shifted into slot i;
                    // e.g. with locked options at 1 and 2, removing 1 moves the old 2 into slot 1,
                    // and i-- makes the loop visit slot 1 again.
                    i--;
                }
            }
            // m_options now holds only unlocked suits, in their original order.
            m_options = options.ToArray();
        }
    }
}
