/*
 * Navigation screen listing one character's suits for player 1 or 2. Initialize keeps a copy of
 * the option array. On every focus, LockOptionsNotAvailable dims and removes from navigation every
 * suit that is locked or already chosen, moves the index to the first usable suit, and tells the
 * character option that the suit panel is open. Up and Down move the index, and a selector graphic
 * follows the current option's height. Back plays a sound, opens this player's character-select
 * screen and hides. Hiding always tells the character option that the panel has closed.
 */
using System.Collections.Generic;
using System.Linq;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SelectSuitPanel : UINavigationScreen
    {
        [Range(1, 2)]
        public int m_numberPlayer;
        public AudioData m_onBackSound;
        [SerializeField] CharacterSuitsState m_suitsContainer;
        [Sirenix.OdinInspector.Title("Selection parameters")]
        public SelectCharacterOption m_selectCharacterOption;
        public RectTransform m_selectorTransform;
        public Color m_availableColor;
        public Color m_notAvailableColor;

        bool m_firstEnable = true;

        /// <summary>
        /// Copy of m_options taken at Initialize; LockOptionsNotAvailable rebuilds m_options from
        /// it on each focus.
        /// </summary>
        AUIOption[] options;

        #region UIScreenController 
        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            options = m_options.ToArray();
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            LockOptionsNotAvailable();
            m_selectCharacterOption.SetSelectCharacterSuitState(true, transform);
        }

        private void LockOptionsNotAvailable()
        {
            List<AUIOption> newOptionsList = options.ToList();
            Debug.Log("Va a recorrer " + options.Length + "opciones de traje");
            for (int i = 0; i < newOptionsList.Count; i++)
            {
                Debug.Log("Traje " + newOptionsList[i].name + ":  " + m_suitsContainer.IsSuitChosen(newOptionsList[i].name));
                // A suit is unavailable if it is not unlocked or is already chosen, for example by
                // player 1 when this is player 2's panel. Either case dims the label, clears its
                // outline and removes the suit from navigation.
                if (!m_suitsContainer.IsSuitUnlocked(newOptionsList[i].name) || m_suitsContainer.IsSuitChosen(newOptionsList[i].name))
                {
                    // Styling uses each option's first child, which has to carry both a Text and
                    // an Outline component.
                    newOptionsList[i].transform.GetChild(0).GetComponent<Text>().color = m_notAvailableColor;
                    newOptionsList[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Outline>().effectColor = Color.clear;
                    newOptionsList[i].m_isNavigable = false;
                    newOptionsList[i].IsFocused = false;
                }
                else
                {
                    newOptionsList[i].transform.GetChild(0).GetComponent<Text>().color = m_availableColor;
                    newOptionsList[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Outline>().effectColor = Color.white;
                    newOptionsList[i].m_isNavigable = true;
                }
            }

            // The rebuilt array holds the same options in the same order, so each
            // m_indexOnNavigationScreen still matches its position.
            m_options = newOptionsList.ToArray();
            bool savedIndexFound = false;
            // Moves to the first navigable suit and stops. If no suit is navigable, the index
            // stays where it was.
            for (int i = 0; i < m_options.Length; i++)
            {
                if (m_options[i].m_isNavigable)
                {
                    SetIndex(m_options[i].m_indexOnNavigationScreen, false);
                    return;
                }
            }
        }
        #endregion

        #region UIController

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Up goes to the previous option and Down to the next, matching a vertical list.
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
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

        /// <summary>
        /// Any controller disconnect while this panel is focused closes it. On player 2's panel, it
        /// also reopens the first character-select screen.
        /// </summary>
        protected override void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            if (IsFocused)
            {
                Hide();
                if (m_numberPlayer == 2)
                {
                    m_mainController.ShowScreen("SelectCharacter1Dialog");
                }
            }
        }
        #endregion

        #region UINavigationScreen

        void ToNextOption(InputActionEventData data)
        {
            IncreaseIndex(1, data.playerId);
        }

        void ToPreviousOption(InputActionEventData data)
        {
            DecreaseIndex(1, data.playerId);
        }

        void HideOnBack(InputActionEventData data)
        {
            AudioManager.Instance.Play(this, m_onBackSound);
            // The screen name is built from the player number, so player 2 returns to
            // "SelectCharacter2Dialog".
            m_mainController.ShowScreen("SelectCharacter" + m_numberPlayer +"Dialog");
            Hide();
        }

        public override void Hide()
        {
            base.Hide();
            // Passes false with this panel's transform, the counterpart of the true sent in
            // OnFocus.
            m_selectCharacterOption.SetSelectCharacterSuitState(false, transform);
        }

        #endregion

        public void SetAsChosen(string suitId)
        {
            Debug.Log("Elegido el traje " + suitId);
            // Records the suit in the suits container under this panel's player number.
            m_suitsContainer.SetAsChosen(m_numberPlayer, suitId);
        }

        protected override void OnIndexChanged()
        {
            base.OnIndexChanged();
            // Only y is taken from the current option; the selector keeps its own x.
            m_selectorTransform.localPosition = new Vector2(m_selectorTransform.localPosition.x, m_options[m_currentIndex].transform.localPosition.y);
        }
    }
}
