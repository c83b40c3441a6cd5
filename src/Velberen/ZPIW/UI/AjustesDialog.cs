/*
 * Runs a settings screen that players move through with the Up, Down and Back input actions, with
 * a cursor that follows the selected option vertically. Showing the screen rebuilds the legend
 * layout, refreshes every option and fades the main menu background to transparent. Hiding it
 * fades the background back to opaque. While m_optionDialogIsActive is true, all three input
 * handlers return at once, so another dialog can take input without moving this screen. Each time
 * the screen loses focus, persistent data is saved.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Rewired;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    using Data;
    
    public class AjustesDialog : UINavigationScreen
    {
        /// <summary>
        /// Only the cursor's y changes with the selection; its x stays where it was placed.
        /// </summary>
        [SerializeField] private RectTransform m_cursor;
        public AudioData m_onBackSound;
        
        [TitleAttribute("Transition Parameters")]
        public Image m_mainMenuBackground;
        public HorizontalLayoutGroup m_leyenda;

        [FoldoutGroup("Background Transition Parameters")]
        public float m_backgroundFadeInDuration = 0.25f;

        [FoldoutGroup("Background Transition Parameters")]
        public Ease m_backgroundFadeInEase = Ease.OutCirc;

        [FoldoutGroup("Background Transition Parameters")]
        public float m_backgroundFadeOutDuration = 0.15f;

        [FoldoutGroup("Background Transition Parameters")]
        public Ease m_backgroundFadeOutEase = Ease.InOutSine;
        
        /// <summary>
        /// Public flag that is only read here. While true, ToNextOption, ToPreviousOption and
        /// ToMainDialog do nothing.
        /// </summary>
        [HideInInspector] public bool m_optionDialogIsActive = false;

        /// <summary>
        /// Holds whichever background fade started last. Show and Hide kill it before starting
        /// their own fade, so a quick show and hide never leaves two tweens driving the same image
        /// alpha.
        /// </summary>
        private Tween m_backgroundFadeTween;
        private RectTransform m_leyendRectTransform;

        #region Initialization

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);

            // The legend's RectTransform is cached here so Show can force its layout rebuild
            // without looking it up each time.
            m_leyendRectTransform = m_leyenda.GetComponent<RectTransform>();
        }

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Every player's input gets the same three handlers, so any player can navigate.
                // DisableInput removes exactly these three.
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update,
                    InputActionEventType.ButtonJustPressed, "Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update,
                    InputActionEventType.ButtonJustPressed, "Down");
                m_playersInput[i].AddInputEventDelegate(ToMainDialog, UpdateLoopType.Update,
                    InputActionEventType.ButtonJustPressed, "Back");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(ToMainDialog);
            }
        }

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            
            // The base focus handling runs first, then persistent data is saved.
            PersistentDataManager.Instance.SaveData();
        }

        #endregion

        #region Transitions

        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);
            
            // Rebuilding immediately gives the legend correct sizes on the frame the screen
            // appears, instead of waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_leyendRectTransform);
            
            for (int i = 0; i < m_options.Length; i++)
            {
                // Every option is refreshed each time the screen is shown, not only the first
                // time.
                m_options[i].Refresh();
            }
            
            m_backgroundFadeTween.Kill();
            // The "fade in" duration and ease are used when the background goes to alpha 0, so
            // opening settings hides the main menu background.
            m_backgroundFadeTween = m_mainMenuBackground.DOFade(0f, m_backgroundFadeInDuration).SetEase(m_backgroundFadeInEase);
        }

        public override void Hide()
        {
            base.Hide();
            
            m_backgroundFadeTween.Kill();
            // The "fade out" settings bring the background back to alpha 1 as the screen hides.
            m_backgroundFadeTween = m_mainMenuBackground.DOFade(1f, m_backgroundFadeOutDuration).SetEase(m_backgroundFadeOutEase);
        }
        
        #endregion

        protected override void OnIndexChanged()
        {
            // The cursor is placed from the option's raw localPosition. It lines up with the
            // option only when both share the same local space.
            m_cursor.localPosition = new Vector2(m_cursor.localPosition.x, m_options[m_currentIndex].transform.localPosition.y);
        }

        private void ToNextOption(InputActionEventData data)
        {
            if (m_optionDialogIsActive)
                return;
            
            IncreaseIndex(1, data.playerId);
        }

        private void ToPreviousOption(InputActionEventData data)
        {
            if (m_optionDialogIsActive)
                return;
            
            DecreaseIndex(1, data.playerId);
        }

        private void ToMainDialog(InputActionEventData data)
        {
            if (m_optionDialogIsActive)
                return;
            
            AudioManager.Instance.Play(this, m_onBackSound);
            // Back plays the back sound, then asks the main controller for the screen registered
            // as "MainDialog".
            m_mainController.ShowScreen("MainDialog");
        }
    }
}
