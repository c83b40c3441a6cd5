/*
 * Welcome screen that loops three background fade animations and waits for any button from any
 * player before moving on to the main menu. The loops are built once in Initialize and stopped in
 * OnLostFocus. Each frame, Update polls every player's input. The first press plays a sound, fades
 * the whole screen out, dims the zombie background and shows "MainDialog". The input and property
 * hooks are overridden to do nothing, so this screen reacts only to the direct polling in Update.
 */
using Velberen.Plugins.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class BienvenidaDialog : UINavigationScreen
    {
        [SerializeField] private Image m_backgroundZombies = null;
        [SerializeField] private Image m_backgroundFlowers = null;
        [SerializeField] private CanvasGroup m_backgroundZombiesEyes = null;
        [SerializeField] private CanvasGroup m_pressToStart = null;

        public Plugins.Data.AudioData m_onPressedAnySound = null;

        public float m_hideFadeTime = 1.0f;

        public float m_fadeTimePressToStart = 1.0f;

        public float m_newZombiesAlpha = 0.2f;

        /// <summary>
        /// Set on the first press and never cleared in this class, so the transition to the main
        /// menu can start at most once.
        /// </summary>
        private bool m_alreadyPressedToStart;

        private Sequence m_flowersSequence;
        private Sequence m_eyesSequence;
        private Sequence m_zombiesSequence;

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            m_backgroundFlowers.gameObject.SetActive(false);

            // Kill(true) completes each sequence before killing it, leaving the images at their
            // final fade values rather than mid-fade.
            m_flowersSequence.Kill(true);
            m_eyesSequence.Kill(true);
            m_zombiesSequence.Kill(true);
        }

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            StartGraphicsSequences();
        }

        private void Update()
        {
            // Several players pressing in the same frame each call ShowMainDialogScreen, and the
            // guard flag there drops every call after the first.
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                if (m_playersInput[i].GetAnyButtonDown())
                {
                    ShowMainDialogScreen();
                }
            }
        }

        protected override void InitInput()
        {
            // Do nothing
        }

        protected override void DisableInput()
        {
            // Do nothing
        }

        protected override void OnPropertiesSet()
        {
            // Do nothing
        }

        private void StartGraphicsSequences()
        {
            // Tweening this otherwise unused int over N seconds acts as an N-second wait inside a
            // sequence. The flowers loop waits 6 s, fades out over 6 s, waits 3 s and fades in
            // over 6 s, a 21 s cycle. The eyes loop takes 3+6+5+6 = 20 s and the zombies loop
            // 3+6+6+6 = 21 s, so the layers drift out of step over time.
            int dummyVar = 0;

            m_flowersSequence = DOTween.Sequence();
            m_flowersSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 6.0f));
            m_flowersSequence.Append(m_backgroundFlowers.DOFade(0.0f, 6.0f));
            m_flowersSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 3.0f));
            m_flowersSequence.Append(m_backgroundFlowers.DOFade(1.0f, 6.0f));
            m_flowersSequence.SetLoops(-1);

            m_eyesSequence = DOTween.Sequence();
            m_eyesSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 3.0f));
            m_eyesSequence.Append(m_backgroundZombiesEyes.DOFade(1.0f, 6.0f));
            m_eyesSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 5.0f));
            m_eyesSequence.Append(m_backgroundZombiesEyes.DOFade(0.0f, 6.0f));
            m_eyesSequence.SetLoops(-1);

            m_zombiesSequence = DOTween.Sequence();
            m_zombiesSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 3.0f));
            m_zombiesSequence.Append(m_backgroundZombies.DOFade(1.0f, 6.0f));
            m_zombiesSequence.Append(DOTween.To(() => dummyVar, x => dummyVar = x, 2, 6.0f));
            m_zombiesSequence.Append(m_backgroundZombies.DOFade(0.0f, 6.0f));
            m_zombiesSequence.SetLoops(-1);

            // A yoyo loop between the current alpha and 0 that makes the prompt blink. It isn't
            // stored in a field, so OnLostFocus doesn't kill it.
            m_pressToStart.DOFade(0.0f, m_fadeTimePressToStart).SetLoops(-1, LoopType.Yoyo);
        }

        private void ShowMainDialogScreen()
        {
            if (!m_alreadyPressedToStart)
            {
                m_alreadyPressedToStart = true;

                AudioManager.Instance.Play(this, m_onPressedAnySound);

                var canvasGroup = GetComponent<CanvasGroup>();
                // Assigning onComplete replaces any callback already on this tween. The screen
                // switch waits until the fade-out has finished.
                canvasGroup.DOFade(0.0f, m_hideFadeTime).onComplete = () =>
                {
                    // Color is a struct, so only its alpha can't be changed in place. It is
                    // rebuilt with the same RGB values and the new alpha.
                    m_backgroundZombies.color = new Color(
                        m_backgroundZombies.color.r,
                        m_backgroundZombies.color.g,
                        m_backgroundZombies.color.b,
                        m_newZombiesAlpha
                    );

                    m_mainController.ShowScreen("MainDialog");
                };
            }
        }
    }
}
