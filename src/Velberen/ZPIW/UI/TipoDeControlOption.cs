/*
 * Menu option that toggles the shared simplified-control flag, displayed by activating either the
 * normal or the simplified text object. Left and Right releases from every player on the owning
 * screen, or the on-screen button, call ChangeType. ChangeType acts only while the option is
 * focused: it flips the flag, vibrates the pad of the player who pressed, redraws, and locks
 * further changes for a quarter second. Focus changes show or hide the arrows and recolour the
 * labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using Rewired;
using Sirenix.OdinInspector;
using static Velberen.ZPIW.Data.Enumerators;
using PelvaNix.VibrationManager;

namespace Velberen.ZPIW.UI
{
    public class TipoDeControlOption : AUIOption
    {
        [Title("Other", null, TitleAlignments.Left, true, true)]

        [SerializeField]
        GameObject m_normalText;
        [SerializeField]
        GameObject m_simplificadoText;
        public Text m_simplificadoTextValue;

        [SerializeField]
        private BoolVariable m_simplyfiedControl;

        [SerializeField]
        GameObject m_leftArrow, m_rightArrow;

        /// <summary>
        /// Set on each accepted change and cleared by DoChangeType after 0.25 s. For example, a
        /// Left and then a Right within that window produce a single toggle.
        /// </summary>
        bool m_locked;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            // Draws the stored value at start so the text matches the flag before any change is
            // made.
            DrawCurrentValue();
        }

        /// <summary>
        /// Replaces focus handling entirely without calling the base method. Besides the label
        /// colours, it also recolours m_simplificadoTextValue and shows m_leftArrow and
        /// m_rightArrow.
        /// </summary>
        protected override void OnFocus()
        {
            m_leftArrow.SetActive(true);
            m_rightArrow.SetActive(true);

            if (m_changesTextColorAtFocus)
            {
                m_optionLabel.color = m_focusedColor;
                m_optionValue.color = m_focusedColor;
                m_simplificadoTextValue.color = m_focusedColor;

                // Arrow colouring runs only when text colouring is also enabled. Each arrow is
                // null-checked because either one may be unassigned.
                if (m_changesArrowsColorAtFocus)
                {
                    if (m_optionLeftArrow != null)
                    {
                        m_optionLeftArrow.color = m_focusedColor;
                    }
                    if (m_optionRightArrow != null)
                    {
                        m_optionRightArrow.color = m_focusedColor;
                    }
                }
            }
        }
        protected override void OnLostFocus()
        {
            m_leftArrow.SetActive(false);
            m_rightArrow.SetActive(false);

            if (m_changesTextColorAtFocus)
            {
                m_optionLabel.color = m_unfocusedColor;
                m_optionValue.color = m_unfocusedColor;
                m_simplificadoTextValue.color = m_unfocusedColor;

                if (m_changesArrowsColorAtFocus)
                {
                    if (m_optionLeftArrow != null)
                    {
                        m_optionLeftArrow.color = m_unfocusedColor;
                    }
                    if (m_optionRightArrow != null)
                    {
                        m_optionRightArrow.color = m_unfocusedColor;
                    }
                }
            }
        }
        /// <summary>
        /// Both directions call the same handler because the option has only two states, so either
        /// direction toggles it.
        /// </summary>
        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(ChangeType, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Right");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(ChangeType, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Left");
            }
        }

        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                // Removal names the same action and event type as the registration, so only these
                // two bindings are dropped.
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(ChangeType, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Right");
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(ChangeType, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Left");
            }
        }

        /// <summary>
        /// Empty on purpose in effect: selecting does nothing, and the value changes only through
        /// Left, Right or the button.
        /// </summary>
        protected override void DoSelect(int playerId = 0)
        {

        }

        public void ChangeTypeWithButton()
        {
            // Passes a default-constructed event data; ChangeType chooses which pad vibrates from
            // its playerId.
            ChangeType(new InputActionEventData());
        }

        void ChangeType(InputActionEventData data)
        {

            // Every player's Left and Right reach this handler, so the focus check keeps an
            // unfocused option from toggling.
            if (IsFocused)
            {
                if (m_locked)
                {
                    return;
                }
                // The lock is taken before the flag flips, and the coroutine started below
                // releases it.
                m_locked = true;

                if (m_simplyfiedControl.Value)
                {
                    m_simplyfiedControl.Value = false;
                }
                else
                {
                    m_simplyfiedControl.Value = true;
                }
                Debug.Log("Simplified Control cambia su valor en el menu a: " + m_simplyfiedControl.Value);

                // Player id 0 vibrates Player1; any other id vibrates Player2.
                if(data.playerId == 0)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player2);
                }

                DrawCurrentValue();

                StartCoroutine(DoChangeType());

            }

        }

        IEnumerator DoChangeType()
        {
            yield return new WaitForSeconds(0.25f);
            m_locked = false;
        }

        /// <summary>
        /// Exactly one of the two text objects is active: true shows m_simplificadoText, false
        /// shows m_normalText.
        /// </summary>
        void DrawCurrentValue()
        {
            if (m_simplyfiedControl.Value)
            {
                Debug.Log("Simplified Control representa su valor " + m_simplyfiedControl.Value + " con el texto 'Simplificado'");
                m_normalText.SetActive(false);
                m_simplificadoText.SetActive(true);
            }
            else
            {
                Debug.Log("Simplified Control representa su valor " + m_simplyfiedControl.Value + " con el texto 'Normal'");
                m_normalText.SetActive(true);
                m_simplificadoText.SetActive(false);
            }
        }

    }
}
