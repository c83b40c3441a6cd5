/*
 * Asks the player to keep a newly chosen screen resolution, showing it with a countdown from
 * m_countdownDuration seconds. Confirm applies the selected resolution through the resolution
 * option, Back restores the initial one, and both then hide the dialog; if the countdown reaches
 * zero the tween calls Hide directly. While shown, it marks the settings dialog as having an
 * option dialog open. Hide clears that flag, clears the option's confirmation request and gives
 * focus back to the resolution option. m_mustConfirmResolution is true only between Show and Hide
 * and gates both input handlers.
 */
using Velberen.Plugins.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class ConfirmResolutionDialog : UINavigationScreen
    {
        #region Screen parameters
        [Title("Screen parameters")]
        public Image m_overlay;
        public Text m_resolutionTextValue;
        public Text m_countdownTextValue;
        #endregion
        #region Menu parameters

        [Title("Menu parameters")]
        public ResolutionOption m_resolutionOption;
        public AjustesDialog m_ajustesDialog;
        #endregion
        #region Behaviour Parameters

        [Title("Behaviour Parameters")]
        public float m_countdownDuration = 10f;
        #endregion

        /// <summary>
        /// Running countdown tween. It is killed before each restart and on Hide so that an old
        /// tween cannot call Hide later.
        /// </summary>
        private Tween m_countdownTween;
        private bool m_mustConfirmResolution;
        protected override void OnPropertiesSet()
        {
        }

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(ApplyConfirmation,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Confirm");
                m_playersInput[i].AddInputEventDelegate(CancelConfirmation,Rewired.UpdateLoopType.Update,Rewired.InputActionEventType.ButtonJustPressed,"Back");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ApplyConfirmation);
                m_playersInput[i].RemoveInputEventDelegate(CancelConfirmation);
            }
        }

        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);

            m_ajustesDialog.m_optionDialogIsActive = true;
            
            m_countdownTween.Kill();
            m_overlay.gameObject.SetActive(true);
            m_mustConfirmResolution = true;
            m_resolutionTextValue.text = m_resolutionOption.GetSelectedResolution().ToString();
            SetCountdown();
        }
        public override void Hide()
        {
            base.Hide();
            m_countdownTween.Kill();
            m_mustConfirmResolution = false;
            m_resolutionOption.m_askingForResolutionConfirmation = false;
            m_resolutionOption.IsFocused = true;
            m_overlay.gameObject.SetActive(false);
            m_ajustesDialog.m_optionDialogIsActive = false;
        }
        

        public void CancelConfirmation(Rewired.InputActionEventData eventData)
        {
            if(!m_mustConfirmResolution) return;

            // Back reverts the screen to the resolution it had before, then closes the dialog.
            m_resolutionOption.SetScreenWithInitialResolution();
            Hide();
        }
        public void ApplyConfirmation(Rewired.InputActionEventData eventData)
        {
            if(!m_mustConfirmResolution) return;

            ConfirmSelectedResolutionAsCurrent();
        }

        public void ConfirmSelectedResolutionAsCurrent()
        {
            m_resolutionOption.ApplySelectedResolution();
            Hide();
        }

        private void SetCountdown()
        {
            m_countdownTextValue.text = m_countdownDuration.ToString();
            float countdownValue = m_countdownDuration;
            m_countdownTween.Kill();
            
            // Tweens the local countdownValue linearly from m_countdownDuration to 0 over that
            // many seconds, so it falls by one per second. With 10, after 3.4 s the value is 6.6
            // and the label reads 7, because the "0" format rounds.
            m_countdownTween = DOTween.To((() => countdownValue), (x => countdownValue = x), 0f, m_countdownDuration);
            m_countdownTween.SetEase(Ease.Linear);
            m_countdownTween.onUpdate = (() =>
            {
                m_countdownTextValue.text = countdownValue.ToString("0");
            });

            // On timeout the dialog only hides. Unlike CancelConfirmation and ApplyConfirmation,
            // this path calls no resolution method itself.
            m_countdownTween.onComplete = Hide;

        }
        
    }
}
