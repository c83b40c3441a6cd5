/*
 * A button-like option that any player's Confirm action or the pointer can press. While the option
 * is focused, pressing and releasing swap the background color or sprite, and the release also
 * selects it. After the base sound and vibration, selection can ask the main controller to show
 * another screen by id. Focus changes restyle the option in one of three ways: recoloring the
 * background and texts, swapping the background sprite, or toggling a cover object that Initialize
 * instantiates. Initialize must therefore run before focus changes and before InitInput, whose
 * Rewired handlers DisableInput later removes.
 */
using System.Runtime.InteropServices;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Velberen.Plugins.Utils
{
    public class SimpleOption : AUIOption
    {
        /// <summary>
        /// Chooses how OnFocus and OnLostFocus restyle the option; None makes both do nothing.
        /// </summary>
        public enum SimpleOptionFocusMode
        {
            None,
            /// <summary>
            /// Changes the background color when focused
            /// </summary>
            ChangeColor,
            /// <summary>
            /// Changes the background sprite when focused
            /// </summary>
            ChangeSprite,
            /// <summary>
            /// Enables a GameObject that covers the background when focused
            /// </summary>
            CoverWithElement
        }
        
        /// <summary>
        /// Chooses how confirm press and release change m_background; None leaves it untouched.
        /// </summary>
        public enum SimpleOptionPressMode
        {
            None,
            /// <summary>
            /// Changes the background color when pressed
            /// </summary>
            ChangeColor,
            /// <summary>
            /// Changes the background sprite when pressed
            /// </summary>
            ChangeSprite,
        }
        
        [Title("Navigation Options")]
        public bool m_navigatesToScreen;
        [ShowIf("m_navigatesToScreen", true)]
        public string m_screenIdToShow;
        
        [Title("Graphics")]
        [FormerlySerializedAs("m_image")]
        [SerializeField]
        private Image m_background;
        
        public SimpleOptionFocusMode m_focusMode;
        [FormerlySerializedAs("m_onFocusColor")]
        [ShowIf("m_focusMode", SimpleOptionFocusMode.ChangeColor, true)]
        public Color m_onFocusBackgroundColor;
        [FormerlySerializedAs("m_onLostFocusColor")]
        [ShowIf("m_focusMode", SimpleOptionFocusMode.ChangeColor, true)]
        public Color m_onLostFocusBackgroundColor;
        [ShowIf("m_focusMode", SimpleOptionFocusMode.ChangeSprite, true)]
        public Sprite m_onFocusSprite;
        [ShowIf("m_focusMode", SimpleOptionFocusMode.ChangeSprite, true)]
        public Sprite m_onLostFocusSprite;
        [ShowIf("m_focusMode", SimpleOptionFocusMode.CoverWithElement, true)]
        public GameObject m_onFocusElementCover;

        [Space(10f)]
        public SimpleOptionPressMode m_pressMode;
        [ShowIf("m_pressMode", SimpleOptionPressMode.ChangeColor, true)]
        public Color m_onPressedColor = Color.gray;
        [ShowIf("m_pressMode", SimpleOptionPressMode.ChangeColor, true)]
        public Color m_onReleasedColor = Color.white;
        [ShowIf("m_pressMode", SimpleOptionPressMode.ChangeSprite, true)]
        public Sprite m_onPressedSprite;
        [ShowIf("m_pressMode", SimpleOptionPressMode.ChangeSprite, true)]
        public Sprite m_onReleasedSprite;

        private GameObject m_coverInstance;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            if (m_background == null) m_background = GetComponent<Image>();
            
            if (m_focusMode == SimpleOptionFocusMode.CoverWithElement)
            {
                // The copy sits under this transform at the local origin so it overlays the
                // option; it exists only when the mode was CoverWithElement at Initialize.
                m_coverInstance = Instantiate(m_onFocusElementCover, transform);
                m_coverInstance.transform.localPosition = Vector3.zero;
            }
        }

        public override void InitInput()
        {
            // Registers on every player's input so any player can press this option; each handler
            // checks m_isFocused, so unfocused options on the same screen ignore the action.
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnConfirmPressed, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnConfirmReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Confirm");
                // Select shares the release event with OnConfirmReleased; because of its one-frame
                // delay, DoSelect runs after the released look is applied.
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(Select, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Confirm");
            }
        }

        public override void DisableInput()
        {
            // Removal is by delegate, so it must name exactly the three handlers InitInput added.
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(OnConfirmPressed);
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(OnConfirmReleased);
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(Select);
            }
        }

        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);
            if(m_navigatesToScreen)
                m_mainController.ShowScreen(m_screenIdToShow);
        }
        
        public override void OnPointerDown(PointerEventData eventData)
        {
            // Adds an m_isTouchable check around both steps; the base also requires m_isNavigable
            // before moving the index.
            if (m_isTouchable)
            {
                base.OnPointerDown(eventData);
                // Runs after the base moves the screen index; the press look still shows only if
                // the option is focused by then.
                OnConfirmPressed();
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (m_isTouchable)
            {
                // The released look is set first, then the base starts the delayed selection,
                // matching the controller order.
                OnConfirmReleased();
                base.OnPointerUp(eventData);
            }

        }


        /// <summary>
        /// [Optional] lets the pointer handlers call this with no event data; the data is not read.
        /// </summary>
        protected virtual void OnConfirmPressed([Optional]InputActionEventData data)
        {
            if(m_isFocused)
            {
                if (m_pressMode == SimpleOptionPressMode.ChangeColor)
                {
                    if(m_background != null)
                        m_background.color = m_onPressedColor;
                }
                else if(m_pressMode == SimpleOptionPressMode.ChangeSprite)
                {
                    if(m_background != null)
                        m_background.sprite = m_onPressedSprite;
                }
            }
        }
        
        protected virtual void OnConfirmReleased([Optional]InputActionEventData data)
        {
            if(m_isFocused)
            {
                if (m_pressMode == SimpleOptionPressMode.ChangeColor)
                {
                    if(m_background != null)
                        m_background.color = m_onReleasedColor;
                }
                else if(m_pressMode == SimpleOptionPressMode.ChangeSprite)
                {
                    if(m_background != null)
                        m_background.sprite = m_onReleasedSprite;
                }
            }
        }

        /// <summary>
        /// Only ChangeColor also recolors the label and value texts; ChangeSprite swaps the
        /// background sprite alone.
        /// </summary>
        protected override void OnFocus()
        {
            if (m_focusMode == SimpleOptionFocusMode.ChangeColor)
            {
                if(m_background != null)
                    m_background.color = m_onFocusBackgroundColor;
                if (m_optionLabel != null) m_optionLabel.color = m_focusedColor;
                if (m_optionValue != null) m_optionValue.color = m_focusedColor;
            }
            else if (m_focusMode == SimpleOptionFocusMode.ChangeSprite)
            {
                if(m_background != null)
                    m_background.sprite = m_onFocusSprite;
            }
            else if (m_focusMode == SimpleOptionFocusMode.CoverWithElement)
            {
                // Relies on the instance Initialize created in this mode.
                m_coverInstance.SetActive(true);
            }
        }

        protected override void OnLostFocus()
        {
            if (m_focusMode == SimpleOptionFocusMode.ChangeColor)
            {
                if(m_background != null)
                    m_background.color = m_onLostFocusBackgroundColor;
                if (m_optionLabel != null) m_optionLabel.color = m_unfocusedColor;
                if (m_optionValue != null) m_optionValue.color = m_unfocusedColor;
            }
            else if (m_focusMode == SimpleOptionFocusMode.ChangeSprite)
            {
                if(m_background != null)
                    m_background.sprite = m_onLostFocusSprite;
            }
            else if(m_focusMode == SimpleOptionFocusMode.CoverWithElement)
            {
                m_coverInstance.SetActive(false);
            }
        }
    }
}
