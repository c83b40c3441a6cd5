/*
 * Handles one suit entry in a suit-selection panel. Initialize keeps the main controller as a
 * MainMenuManager and stores the label's starting color. Enabling the entry fades its label in
 * over half a second, and disabling it completes that fade and restores the color. Focus shows the
 * matching character model. Selecting stores the suit for player 1 or 2 and then routes on. For
 * player 1 in two-player mode, the next step depends on whether the second Rewired player is
 * active: the second character screen or a wait panel. Otherwise the flow goes to level select or
 * straight into the first level.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SelectSuitOption : SimpleOption
    {
        [Sirenix.OdinInspector.Title("Other")]
        [SerializeField] GlobalGameStats m_globalGameStats;
        [SerializeField] BoolVariable m_isArcadeLevelSelection;
        [SerializeField] FadeTrigger m_fadeTrigger;
        [SerializeField] SelectCharacterObjects m_selectCharacterObjects;
        [SerializeField] GameObject m_personajeAlta;
        [SerializeField] GameObject m_suit;
        [SerializeField] SelectSuitPanel m_selectSuitPanel;
        [SerializeField] Text m_text;
        [SerializeField] SpriteVariable m_playerPortrait;

        bool m_alreadySelected;

        MainMenuManager m_mainMenuManager;

        Tween m_tween;
        Color m_originalTextColor;

        #region AUIOption

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            m_mainMenuManager = m_mainController as MainMenuManager;
            m_originalTextColor = m_text.color;
        }

        private void OnEnable()
        {
            Color c = m_originalTextColor;
            c.a = 0f;
            m_text.color = c;
            m_tween = m_text.DOFade(1f, .5f);
            // If the panel was focused when this entry was enabled, its focus is switched off
            // during the fade and restored in onComplete. The null check covers entries without a
            // panel.
            if (m_selectSuitPanel != null && m_selectSuitPanel.IsFocused)
            {
                m_selectSuitPanel.IsFocused = false;
                m_tween.onComplete = () => 
                {
                    m_selectSuitPanel.IsFocused = true;
                };
            }
        }

        private void OnDisable()
        {
            // Forces the fade to its end and then sets the original color back, so the next
            // OnEnable starts from a known color.
            m_tween.Complete();
            m_text.color = m_originalTextColor;
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            m_selectCharacterObjects.ShowCharacter(m_personajeAlta);
        }

        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);
            // The panel's player number decides which player's character slot this suit fills.
            if (m_selectSuitPanel.m_numberPlayer == 1)
            {
                m_globalGameStats.m_player1Character = m_suit;
                // Only player 1's choice is recorded as chosen. SelectSuitPanel then locks chosen
                // suits when it builds its list.
                m_selectSuitPanel.SetAsChosen(name);
                if (m_mainMenuManager.m_2PModeEnabled)
                {
                    // Player index 1 is the second Rewired player. The count check makes sure that
                    // player exists before GetPlayer(1) is called.
                    if (Rewired.ReInput.players.playerCount > 1)
                    {
                        //Si hay algún otro jugador que no es el del teclado 
                        if (Rewired.ReInput.players.GetPlayer(1).isPlaying)
                        {
                            Debug.Log("<color=FCB6FF>Hay mas de dos jugadores y el jugador 2 está activo, pasa directamente a selección de personaje 2</color>");
                            m_mainController.ShowScreen("SelectCharacter2Dialog");
                            m_globalGameStats.m_inMultiplayerMode.Value = true;
                        }
                        //Jugador 2 inactivo
                        else
                        {
                            Debug.Log("<color=FF957C>Jugador 2 inactivo, abre el panel de espera</color>");
                            m_selectSuitPanel.m_selectCharacterOption.m_selectCharacterDialogParent.m_waitToSecondPlayerDialog.Show();
                        }
                    }
                    else
                    {
                        //Solo hay el de teclado? Abre el panel de espera
                        Debug.Log("<color=FF957C>Menos de dos jugadores, abre el panel de espera</color>");
                        m_selectSuitPanel.m_selectCharacterOption.m_selectCharacterDialogParent.m_waitToSecondPlayerDialog.Show();
                    }
                }
                else
                {
                    m_globalGameStats.m_inMultiplayerMode.Value = false;
                    GoToPlayIfNotSelectionMode();
                }
            }
            else
            {
                // Player 2 has no further selection step, so the flow continues straight to level
                // select or play.
                m_globalGameStats.m_player2Character = m_suit;
                GoToPlayIfNotSelectionMode();
            }
            // These steps run for both players after the branch. The character model is hidden,
            // the portrait is read from the suit's PlayerStateManager stats, and the panel hides.
            // Either player's choice overwrites the same portrait variable.
            m_selectCharacterObjects.gameObject.SetActive(false);
            m_playerPortrait.Value = m_suit.GetComponent<PlayerStateManager>().m_playableCharacterStats.m_playerIcon;
            Debug.Log("Elijo traje " + m_suit.name);
            m_selectSuitPanel.Hide();
        }

        private void GoToPlayIfNotSelectionMode()
        {   
            // In arcade level selection, the level-select screen opens. Otherwise a half-second
            // fade plays; its finish handler, attached before Fade starts, sets level 1 as next to
            // load and loads the Loading scene.
            if (m_isArcadeLevelSelection.Value)
            {
                m_mainController.ShowScreen("SelectLevelDialog");
            }
            else
            {
                m_fadeTrigger.OnFinishFade += delegate
                {
                    m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 1;
                    SceneManager.LoadScene("Loading");
                };
                m_fadeTrigger.Fade(Color.clear, Color.black, .5f);
            }
        }

        #endregion
    }
}
