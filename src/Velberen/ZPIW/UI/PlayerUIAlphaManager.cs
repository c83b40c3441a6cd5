/*
 * Dims this canvas group while player 0 holds the Shoot action and restores full opacity when
 * Shoot is released. Two reusable, paused tweens are built in Start. The m_faded flag makes each
 * direction restart its tween only on a real change of state.
 */
using UnityEngine;
using DG.Tweening;
using Rewired;
using Velberen.Plugins.Utils;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PlayerUIAlphaManager : MonoBehaviour
    {
        #region Parameters
        public FloatReference m_fadeAlpha;
        public FloatReference m_fadeDuration;
        public BoolReference m_cinematicMode;
        #endregion

        #region Cached Components
        CanvasGroup m_canvasGroup;
        bool m_faded;

        Tween m_fadeIn, m_fadeOut;

        Player m_playerInput;
        #endregion
        #region Unity Methods
        void Start()
        {
            m_canvasGroup = GetComponent<CanvasGroup>();
            // Both tweens start paused and are never auto-killed, so Restart can replay them. The
            // dim target is m_fadeAlpha, for example 0.3, and the restore target is 1.
            m_fadeOut = m_canvasGroup.DOFade(m_fadeAlpha.Value, m_fadeDuration.Value).SetAutoKill(false).Pause();
            m_fadeIn = m_canvasGroup.DOFade(1f, m_fadeDuration.Value).SetAutoKill(false).Pause();
        }

        private void OnEnable()
        {
            // Handlers are added on every enable and removed on every disable, so the
            // registrations stay paired.
            InitInput();
        }

        private void OnDisable()
        {
            m_playerInput.RemoveInputEventDelegate(FadeInCanvas);
            m_playerInput.RemoveInputEventDelegate(FadeOutCanvas);
        }


        #endregion
        private void InitInput()
        {
            m_playerInput = ReInput.players.GetPlayer(0);
            m_playerInput.AddInputEventDelegate(FadeOutCanvas, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Shoot");
            // ButtonUnpressed may fire repeatedly while the button is up. The m_faded check in
            // FadeInCanvas stops the tween from restarting each time.
            m_playerInput.AddInputEventDelegate(FadeInCanvas, UpdateLoopType.Update, InputActionEventType.ButtonUnpressed, "Shoot");
        }
        public void FadeInCanvas(InputActionEventData data)
        {
            if (m_faded)
            {
                m_faded = false;
                m_fadeIn.Restart();
            }
        }

        public void FadeOutCanvas(InputActionEventData data)
        {
            if (!m_faded)
            {
                m_faded = true;
                m_fadeOut.Restart();
            }

        }
    }
}
