/*
 * Base behaviour for one selectable entry on a navigation screen, answering both Rewired
 * controller actions and Unity pointer events. Initialize stores the main controller, the owning
 * screen and this entry's index on that screen. Pointer presses and the FocusOption hover mode
 * hand that index back through SetIndex. Focus is kept in IsFocused, whose setter calls the
 * subclass hooks OnFocus and OnLostFocus only when the state actually changes. A confirm, from
 * Select or a pointer release, reaches DoSelect one frame later and only while focused, where the
 * base version plays a sound and vibrates a controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velberen.Plugins.Data;
using PelvaNix.Scripts;
using static Velberen.ZPIW.Data.Enumerators;
using PelvaNix.VibrationManager;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Velberen.Plugins.Utils
{
    public abstract class AUIOption :   MonoBehaviour,
                                        IPointerDownHandler,
                                        IPointerUpHandler,
                                        IPointerEnterHandler,
                                        IPointerExitHandler
    {
        /// <summary>
        /// Only ChangesText and ChangesBackground undo their change on pointer exit; FocusOption
        /// leaves the screen index where hovering put it.
        /// </summary>
        public enum MouseHoverReaction
        {
            None,
            ChangesText,
            ChangesBackground,
            FocusOption
        }
        
        [Title("Basics")]
        [SerializeField] protected ATransitionComponent m_animIn;
        [SerializeField] protected ATransitionComponent m_animOut;
        /// <summary>
        /// Pointer presses move the screen index or select only while both m_isNavigable and
        /// m_isTouchable are true.
        /// </summary>
        public bool m_isNavigable = true;
        public bool m_isTouchable;
        /// <summary>
        /// Backing field of IsFocused; writing it directly skips OnFocus and OnLostFocus.
        /// </summary>
        public bool m_isFocused;
        public AudioData m_onDoSelectSound;
        
        [Title("On Focus transition")]
        public Text m_optionLabel;
        public Text m_optionValue;
        public Image m_optionLeftArrow;
        public Image m_optionRightArrow;
        
        [FormerlySerializedAs("m_changesColorAtFocus")]
        public bool m_changesTextColorAtFocus;
        public bool m_changesArrowsColorAtFocus;
        public Color m_focusedColor = Color.white;
        public Color m_unfocusedColor = Color.white;
        
        [FoldoutGroup("Mouse Settings")]
        public MouseHoverReaction m_mouseHoverReaction;
        [FoldoutGroup("Mouse Settings")]
        [ShowIf("m_mouseHoverReaction", MouseHoverReaction.ChangesText, true)]
        public Color m_mouseHoverTextColor = Color.blue;
        [FoldoutGroup("Mouse Settings")]
        [ShowIf("m_mouseHoverReaction", MouseHoverReaction.ChangesBackground, true)]
        public Image m_mouseHoverBackground;
        [FoldoutGroup("Mouse Settings")]
        [ShowIf("m_mouseHoverReaction", MouseHoverReaction.ChangesBackground, true)]
        public Color m_mouseHoverBackgroundColor = Color.white;
        [FoldoutGroup("Mouse Settings")]
        [ShowIf("m_mouseHoverReaction", MouseHoverReaction.ChangesBackground, true)]
        public Color m_mouseNotHoverBackgroundColor = Color.clear;
        
        [HideInInspector]
        public UINavigationScreen m_navigationScreen;
        [HideInInspector]
        public List<Player> m_playersInput;
        [HideInInspector]
        public int m_indexOnNavigationScreen;
        
        protected UIMainController m_mainController;

        public bool IsFocused
        {
            get { return m_isFocused; }
            set
            {
                // The hooks run before m_isFocused changes, so inside OnFocus or OnLostFocus the
                // field still holds the old state; assigning the current state again calls neither
                // hook.
                if (m_isFocused && !value)
                    OnLostFocus();
                else if(!m_isFocused && value)
                    OnFocus();

                m_isFocused = value;
            }
        }
        
        public abstract void InitInput();
        public abstract void DisableInput();
        
        public virtual void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            m_mainController = mainController;
            m_navigationScreen = navigationScreen;
            m_indexOnNavigationScreen = indexOnNavigationScreen;
        }

        /// <summary>
        /// Rewired action handler; options that are not focused ignore it, and the event's playerId
        /// is carried on so DoSelect can pick the controller to vibrate.
        /// </summary>
        public void Select(InputActionEventData data)
        {
            if (m_isFocused)
                StartCoroutine(WaitBeforeDoSelect(data.playerId));
        }
        
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if(m_isTouchable && m_isNavigable)
                m_navigationScreen.SetIndex(m_indexOnNavigationScreen);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // No player id is passed, so pointer selections use the default 0 and vibrate player
            // 1's controller.
            if(m_isTouchable && m_isNavigable && m_isFocused)
                StartCoroutine(WaitBeforeDoSelect());
        }

        private IEnumerator WaitBeforeDoSelect(int playerId = 0)
        {
            // Yielding null resumes on the next frame, so DoSelect runs one frame after the input
            // or pointer event instead of inside it.
            yield return null;
            DoSelect(playerId);
        }
        
        /// <summary>
        /// Plays m_onDoSelectSound, then vibrates Player1 for playerId 0 and Player2 for any other
        /// id, so ids 1 and 3 both reach Player2; overrides choose whether to run this part.
        /// </summary>
        protected virtual void DoSelect(int playerId = 0)
        {
            AudioManager.Instance.Play(this, m_onDoSelectSound);
            
            if (playerId == 0)
            {
                Debug.Log("Vibra mando del jugador 1");
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.BotonNormal, PlayerVibration.Player1);
            }
            else
            {
                Debug.Log("Vibra mando del jugador 2");
                Singleton<VibrationManager>.Instance.SetVibration(VibrationType.BotonNormal, PlayerVibration.Player2);
            }
        }

        protected abstract void OnFocus();
        protected abstract void OnLostFocus();

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            switch (m_mouseHoverReaction)
            {
                case MouseHoverReaction.None:
                    break;
                case MouseHoverReaction.ChangesText:
                    if (m_optionLabel != null) m_optionLabel.color = m_mouseHoverTextColor;
                    if (m_optionValue != null) m_optionValue.color = m_mouseHoverTextColor;
                    break;
                case MouseHoverReaction.ChangesBackground:
                    // m_mouseHoverBackground must be assigned whenever this mode is chosen, both
                    // here and on exit.
                    m_mouseHoverBackground.color = m_mouseHoverBackgroundColor;
                    break;
                case MouseHoverReaction.FocusOption:
                    m_navigationScreen.SetIndex(m_indexOnNavigationScreen);
                    break;
                // Reached only by integers cast to the enum that fall outside its named members.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public virtual void OnPointerExit(PointerEventData eventData)
        {
            switch (m_mouseHoverReaction)
            {
                case MouseHoverReaction.None:
                    break;
                case MouseHoverReaction.ChangesText:
                    // Restores the color for the current focus state, so leaving a focused option
                    // keeps m_focusedColor.
                    Color col = m_isFocused ? m_focusedColor : m_unfocusedColor;
                    if (m_optionLabel != null) m_optionLabel.color = col;
                    if (m_optionValue != null) m_optionValue.color = col;
                    break;
                case MouseHoverReaction.ChangesBackground:
                    m_mouseHoverBackground.color = m_mouseNotHoverBackgroundColor;
                    break;
                case MouseHoverReaction.FocusOption:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public virtual void Refresh()
        {
            
        }
    }
}
