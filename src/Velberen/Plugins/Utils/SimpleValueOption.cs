/*
 * Holds a number that the CurrentValue setter clamps to m_minValue..m_maxValue. While the option
 * is focused, any player's Left and Right actions, or Up and Down when vertical, step it by
 * m_displacementStep, and IncreaseValue or DecreaseValue do the same from code. Each write through
 * CurrentValue or CurrentValue01 can snap to the step grid and then calls OnValueChanged. That
 * method vibrates the controller of the player in m_lastPlayer, and subclasses override it to
 * redraw. Selecting the option toggles a changing mode that unfocuses or refocuses the navigation
 * screen.
 */
using PelvaNix.Scripts;
using static Velberen.ZPIW.Data.Enumerators;
using PelvaNix.VibrationManager;
using Rewired;
using UnityEngine;
using PelvaNix;
using UnityEngine.UI;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Option that stores a value between two margins and can be increased or decreased by a certain step
    /// </summary>
    public class SimpleValueOption : AUIOption
    {
        public enum SimpleValueOptionType
        {
            Horizontal,
            Vertical,
        }

        public bool m_roundToStep;
        public bool m_focusesChangingWhenSelected;
        public SimpleValueOptionType m_displacementType;
        public float m_minValue = 0;
        public float m_maxValue = 1;
        public float m_displacementStep = 0.1f;
        
        /// <summary>
        /// Player id of the last step event; OnValueChanged vibrates Player1 for 0 and Player2 for
        /// any other id.
        /// </summary>
        public int m_lastPlayer;
        
        [SerializeField] protected float m_currentValue;

        /// <summary>
        /// Set by a first select and cleared by a second select or by losing focus.
        /// </summary>
        private bool m_changingFocused;

        /// <summary>
        ///  Gets or sets the option current value cliamping it between m_minValue and m_maxValue
        /// </summary>
        protected float CurrentValue
        {
            get { return m_currentValue; }
            set
            {
                // Clamping comes before rounding so the grid search starts inside the range; every
                // assignment notifies, so stepping up while already at m_maxValue still calls
                // OnValueChanged.
                m_currentValue = Mathf.Clamp(value, m_minValue, m_maxValue);
                TryRoundToStep();
                OnValueChanged();
            }
        }
    
        /// <summary>
        ///  Gets or sets the option current value in normalized sense (between 0 and 1)
        /// </summary>
        protected float CurrentValue01
        {
            get { return PelvaNix.MathUtils.Map(m_currentValue, m_minValue, m_maxValue, 0f, 1f); }
            set
            {
                m_currentValue = PelvaNix.MathUtils.Map(value, 0f, 1f, m_minValue, m_maxValue);
                TryRoundToStep();
                OnValueChanged();
            }
        }
    
        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                if (m_displacementType == SimpleValueOptionType.Horizontal)
                {
                    // Left lowers and Right raises the value; in vertical mode Up lowers and Down
                    // raises it.
                    m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnDecrease, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Left");
                    m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnIncrease, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Right");
                }
                else
                {
                    m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnDecrease, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Up");
                    m_navigationScreen.m_playersInput[i].AddInputEventDelegate(OnIncrease, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
                }
            }
        }

        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(OnDecrease);
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(OnIncrease);
            }
        }
    
        /// <summary>
        /// Replaces the base select, so no select sound or vibration plays; selecting only toggles
        /// the changing mode.
        /// </summary>
        protected override void DoSelect(int playerId = 0)
        {
            TryFocusChanging();
        }

        protected override void OnFocus()
        {
            if (m_changesTextColorAtFocus)
            {
                // With m_changesTextColorAtFocus on, m_optionLabel and m_optionValue must both be
                // assigned; the arrows are optional and follow only when
                // m_changesArrowsColorAtFocus is set too.
                m_optionLabel.color = m_focusedColor;
                m_optionValue.color = m_focusedColor;
                if (m_changesArrowsColorAtFocus)
                {
                    if (m_optionLeftArrow != null) m_optionLeftArrow.color = m_focusedColor;
                    if (m_optionRightArrow != null) m_optionRightArrow.color = m_focusedColor;
                }
            }
        }

        protected override void OnLostFocus()
        {
            // Ends changing mode without touching the navigation screen's IsFocused.
            m_changingFocused = false;
            if (m_changesTextColorAtFocus)
            {
                m_optionLabel.color = m_unfocusedColor;
                m_optionValue.color = m_unfocusedColor;
                if (m_changesArrowsColorAtFocus)
                {
                    if (m_optionLeftArrow != null) m_optionLeftArrow.color = m_unfocusedColor;
                    if (m_optionRightArrow != null) m_optionRightArrow.color = m_unfocusedColor;
                }
            }
        }

        protected virtual void OnIncrease(InputActionEventData data)
        {
            if(m_isFocused)
            {
                // Recorded before the value changes so OnValueChanged vibrates this player's
                // controller.
                m_lastPlayer = data.playerId;
                
                if (m_focusesChangingWhenSelected && m_changingFocused)
                {
                    CurrentValue += m_displacementStep;
                }
                else
                {
                    CurrentValue += m_displacementStep;
                }
            }
        }
    
        protected virtual void OnDecrease(InputActionEventData data)
        {
            if(m_isFocused)
            {
                m_lastPlayer = data.playerId;
                
                if (m_focusesChangingWhenSelected && m_changingFocused)
                {
                    CurrentValue -= m_displacementStep;
                }
                else
                {
                    CurrentValue -= m_displacementStep;
                }
            }
        }

        public void IncreaseValue()
        {
            // Passes through the same focus check, so calls from code do nothing on an unfocused
            // option.
            OnIncrease(new InputActionEventData());
        }
        
        public void DecreaseValue()
        {
            OnDecrease(new InputActionEventData());
        }
        
        protected virtual void OnValueChanged()
        {
            if (m_lastPlayer == 0) 
            {
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player1);

            }
            else
            {
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player2);
            }
        }
        
        protected float GetCurrentValueMappedInRange(float min, float max)
        {
            // Passes the current value and both ranges to MathUtils.Map; the slider calls it with
            // reference coordinates to place its pointer.
            return MathUtils.Map(CurrentValue, m_minValue, m_maxValue, min, max);
        }
        
        private void TryRoundToStep()
        {
            if (m_roundToStep)
            {
                // Walks a up from m_minValue and b down from m_maxValue by the step until each
                // reaches CurrentValue, then keeps the nearer one, with ties going to b. Example:
                // range 0..1, step 0.25 and value 0.6 give a 0.75 and b 0.5; b is 0.1 away against
                // 0.15, so 0.5 is kept. A step of zero or less skips both loops and snaps to the
                // nearer end.
                float a = m_minValue, b = m_maxValue;
                while (a < CurrentValue && m_displacementStep > 0) a += m_displacementStep;
                while (b > CurrentValue && m_displacementStep > 0) b -= m_displacementStep;
                
                if (Mathf.Abs(a - CurrentValue) < Mathf.Abs(b - CurrentValue))
                {
                    // Assigned to the field, not the property, so the setter is not re-entered.
                    m_currentValue = a;
                }
                else
                {
                    m_currentValue = b;
                }
            }
        }
        
        private void TryFocusChanging()
        {
            if (m_focusesChangingWhenSelected)
            {
                if (!m_changingFocused)
                {
                    m_changingFocused = true;
                    // The first select enters changing mode and unfocuses the navigation screen;
                    // the next select leaves it and refocuses the screen.
                    m_navigationScreen.IsFocused = false;
                }
                else
                {
                    m_changingFocused = false;
                    m_navigationScreen.IsFocused = true;
                }
            }
        }
    }
}
