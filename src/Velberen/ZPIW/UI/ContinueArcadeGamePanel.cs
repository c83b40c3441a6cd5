/*
 * Pop-up asking player 0 whether to continue an arcade game. On each enable, the question window
 * scales up from zero with an overshoot ease, and Confirm and Back handlers are registered with
 * Rewired; OnDisable removes them again. An answer counts only after the scale-in has finished,
 * and only the first answer is taken per enable. Confirm shrinks the window and fades to black,
 * ending in a log message only. Back hides "MainDialog", shows "SelectCharacter1Dialog" and hides
 * this panel.
 */
using Velberen.Plugins.Utils;
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class ContinueArcadeGamePanel : AUIScreenController<IScreenProperties>
    {
        public RectTransform m_questionWindow = null;
        public FadeTrigger m_fade = null;

        public float m_timeToScale = 0.5f;

        private Player m_playerInput;

        private bool m_alreadyAnimated = false;
        private bool m_alreadyAnswered = false;

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            // Only the first Rewired player is listened to, so a second controller can't answer
            // this panel.
            m_playerInput = ReInput.players.GetPlayer(0);
        }

        void OnEnable()
        {
            m_alreadyAnswered = false;

            // Scale is reset on every enable so the pop-in animation replays each time the panel
            // is shown.
            m_questionWindow.localScale = Vector3.zero;

            m_alreadyAnimated = false;
            m_questionWindow.DOScale(1, m_timeToScale).SetEase(Ease.OutBack).onComplete = () =>
            {
                m_alreadyAnimated = true;
            };

            InitInput();
        }

        void OnDisable()
        {
            FinalizeInput();
        }

        private void InitInput()
        {
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
            m_playerInput.AddInputEventDelegate(LoadPreviousGame, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            m_playerInput.AddInputEventDelegate(LoadCharacterSelectionDialog, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        }

        private void FinalizeInput()
        {
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
            m_playerInput.RemoveInputEventDelegate(LoadPreviousGame);
            m_playerInput.RemoveInputEventDelegate(LoadCharacterSelectionDialog);
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        }

        private void LoadPreviousGame(InputActionEventData data)
        {
            // This blocks answers during the scale-in and any second press, for example Confirm
            // followed by Back, until the panel is enabled again.
            if (m_alreadyAnimated && !m_alreadyAnswered)
            {
                m_alreadyAnswered = true;
                m_questionWindow.DOScale(0, m_timeToScale).SetEase(Ease.InBack).onComplete = () =>
                {
                    m_fade.OnFinishFade += () =>
                    {
                        Debug.Log($"<color=#25FF7E>ToDo: Cargar la partida anterior (ARCADE)</color>");
                    };

                    // The handler above is attached before the fade starts, so the fade's
                    // completion event can reach it.
                    m_fade.Fade(Color.clear, Color.black, 2.0f);
                };
            }
        }

        private void LoadCharacterSelectionDialog(InputActionEventData data)
        {
            if (m_alreadyAnimated && !m_alreadyAnswered)
            {
                m_alreadyAnswered = true;
                m_mainController.HideScreen("MainDialog");
                m_mainController.ShowScreen("SelectCharacter1Dialog");
                Hide();
            }
        }

        protected override void OnPropertiesSet()
        {
            // Do nothing
        }
    }
}
