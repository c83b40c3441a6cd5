/*
 * Runs the level-select screen. Initialize copies each SelectLevelOption's unlock state from the
 * levels container, stores the three labels' starting texts, and caches the legend's
 * RectTransform. Show and Hide force the legend layouts to rebuild. While visible, the menu
 * background and particles are swapped for the level-select scene objects. Left and Right step
 * through the levels, and the PC arrow buttons reuse the same handlers. Back plays a sound and
 * opens the first character-select screen. On the first focus while the game mode is
 * ArcadeByLevel, the selection jumps to the last level played.
 */
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using Velberen.ZPIW.Data;
using Rewired;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class SelectLevelDialog : UINavigationScreen
    {
        public AudioData m_onBackSound;
        [SerializeField] GameObject m_background;
        [SerializeField] GameObject m_selectLevelObjects;
        [SerializeField] GameObject m_particleSystem;
        [SerializeField] GlobalGameStats m_globalGameStats;
        [SerializeField] LevelsUnlockedContainer m_levelsContainer;
        [SerializeField] MultilanguageLabel m_destructionText;
        [SerializeField] MultilanguageLabel m_individualText;
        [SerializeField] MultilanguageLabel m_coopText;
        public HorizontalLayoutGroup m_leyend;
        public RectTransform m_mainMenuleyendRectTransform;
        [Title("PC Parameters")]
        public Button m_nextLevelButton;
        public Button m_previousLevelButton;

        RectTransform m_leyendRectTransform;
        [HideInInspector] public string m_originalDestructionText;
        [HideInInspector] public string m_originalIndividualText;
        [HideInInspector] public string m_originalCoopText;

        /// <summary>
        /// Set by the first ArcadeByLevel focus that moves the selection, so later focuses keep
        /// whatever level the player is on. Nothing here clears it, so the jump happens at most
        /// once per dialog instance.
        /// </summary>
        bool m_alreadyReturnFromArcadeByLevel;

        #region UIScreenController

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);

            // Only options that are SelectLevelOption get an unlock state, and any other option
            // type is skipped. SelectLevelOption reads m_unlocked in both OnFocus and DoSelect, so
            // this has to run before those options are used.
            for (int i = 0; i < m_options.Length; i++)
            {
                if (m_options[i] is SelectLevelOption)
                {
                    SelectLevelOption other = m_options[i] as SelectLevelOption;
                    other.m_unlocked = m_levelsContainer.GetLevelUnlockState(other.m_levelId);
                }
            }

            // Reads each label's text as it stands at initialization into public fields; this
            // class only writes them here.
            m_originalDestructionText = m_destructionText.GetText();
            m_originalIndividualText = m_individualText.GetText();
            m_originalCoopText = m_coopText.GetText();
            m_leyendRectTransform = m_leyend.GetComponent<RectTransform>();
        }

        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);
            // Recomputes the legend's horizontal layout immediately on show instead of waiting for
            // the next layout pass, so its size fits its current children. Hide does the same for
            // the main-menu legend.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_leyendRectTransform);
        }

        public override void Hide()
        {
            base.Hide();
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_mainMenuleyendRectTransform);
        }

        protected override void OnVisible()
        {
            base.OnVisible();
            // Visibility swaps three objects, and OnInvisible reverses all three. After the swap,
            // the option at m_currentIndex is cast to SelectLevelOption and its statistics are
            // filled in.
            m_background.SetActive(false);
            m_particleSystem.SetActive(false);
            m_selectLevelObjects.SetActive(true);
            (m_options[m_currentIndex] as SelectLevelOption).SetStatistics();
        }

        protected override void OnInvisible()
        {
            base.OnInvisible();
            m_background.SetActive(true);
            m_particleSystem.SetActive(true);
            m_selectLevelObjects.SetActive(false);
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            //Si es la primera vez que aparece esta pantalla desde el carrusel te lleva la última de esta pantalla que jugaste (pusiste stats) porque te la descargaste otra y por eso volviste.
            if (!m_alreadyReturnFromArcadeByLevel && m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.ArcadeByLevel)
            {
                m_alreadyReturnFromArcadeByLevel = true;
                // LastLevelPlayed is treated as one-based and the option index as zero-based.
                // SelectLevelOption stores its m_levelId there, so if ids run from 1 in option
                // order, a level with id 3 is found again at index 2.
                SetIndex(m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed-1, false);
            }
        }

        #endregion

        #region UIController

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Every player's input drives the same three handlers, so any player can move the
                // selection or go back. DisableInput removes each delegate again.
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Left");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Right");
                m_playersInput[i].AddInputEventDelegate(HideOnBack, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(HideOnBack);
            }
        }

        #endregion

        #region UINavigationScreen

        void ToNextOption(InputActionEventData data)
        {
            // The event's player id is forwarded to the base navigation along with the step of 1.
            IncreaseIndex(1, data.playerId);
        }

        void ToPreviousOption(InputActionEventData data)
        {
            DecreaseIndex(1, data.playerId);
        }

        void HideOnBack(InputActionEventData data)
        {
            AudioManager.Instance.Play(this, m_onBackSound);
            // Back always opens the first player's character-select screen by name, whichever
            // player pressed it.
            m_mainController.ShowScreen("SelectCharacter1Dialog");
        }

        public void SelectNextLevel()
        {
            // A default InputActionEventData carries playerId 0, so clicks on the PC buttons
            // navigate as player 0.
            ToNextOption(new InputActionEventData());
        }

        public void SelectPreviousLevel()
        {
            ToPreviousOption(new InputActionEventData());
        }

        public void SetSelectLevelButtonsState(bool state)
        {
            // Both arrow buttons are always toggled together. SelectLevelOption turns them off as
            // soon as an unlocked level is chosen.
            this.m_nextLevelButton.gameObject.SetActive(state);
            this.m_previousLevelButton.gameObject.SetActive(state);
        }

        #endregion
    }
}
