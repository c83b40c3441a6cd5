/*
 * One character card on a player's character selection screen. Focusing it highlights the
 * portrait, shows the stats and the matching model, and brings the card to the front; OnEnable
 * locks it while its character is not unlocked. Selecting a card flagged m_isAlicia chooses a suit
 * directly and goes on to player 2's screen, the waiting dialog, level selection or a fade into
 * the "Loading" scene. Any other card unfocuses the dialog and opens that character's suit panel.
 * SetSelectCharacterSuitState lifts the card onto another parent and puts it back, with
 * m_originalParent remembering its place in between.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Data;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SelectCharacterOption : SimpleOption
    {   
        [TitleAttribute("Transition parameters")]
        public Image m_characterPortrait;
        public Color m_focusedCharacterColor;
        public Color m_unfocusedCharacterColor;
        public SelectCharacterDialog m_selectCharacterDialogParent;

        [TitleAttribute("Other")]
        public bool m_isAlicia;
        /// <summary>
        /// The fields marked ShowIf appear in the inspector only when m_isAlicia is set, and only
        /// the m_isAlicia path of DoSelect and GoToPlayIfNotSelectionMode uses them.
        /// </summary>
        [SerializeField, ShowIf("m_isAlicia")]
        GlobalGameStats m_globalGameStats;
        [SerializeField, ShowIf("m_isAlicia")]
        Plugins.Utils.BoolVariable m_isArcadeLevelSelection;
        [SerializeField, ShowIf("m_isAlicia")]
        FadeTrigger m_fadeTrigger;
        [SerializeField, ShowIf("m_isAlicia")]
        GameObject m_suit;
        [SerializeField, ShowIf("m_isAlicia")]
        GameObject m_alternativeAliceSuit;
        [SerializeField, ShowIf("m_isAlicia")]
        SpriteVariable m_playerPortrait;

        [SerializeField]
        [Space]
        SelectCharacterObjects m_selectCharacterObjects;
        [SerializeField]
        GameObject m_personajeAlta;
        [SerializeField]
        GameObject m_blocked;
        [SerializeField]
        GameObject m_stats;
        [SerializeField]
        CharacterSuitsState m_characterSuitsState;
        /// <summary>
        /// Referencia al objeto al que pertenece la opción antes de mover al cuadro de selección para que el tween de cambio de traje sea más fácil
        /// </summary>
        Transform m_originalParent;
        MainMenuManager m_mainMenuManager;
        /// <summary>
        /// Distance in local units that the card rises when lifted out and drops when returned.
        /// </summary>
        public float m_selectionHeight = 30;

        void OnEnable()
        {
            // Runs on every enable, so an unlock that happened while the card was disabled is
            // reflected when it comes back.
            LockIfNotAvailable();
        }

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            // Null if the controller is not a MainMenuManager; the player 1 path of DoSelect reads
            // m_2PModeEnabled from it.
            m_mainMenuManager = m_mainController as MainMenuManager;
        }

        protected override void OnFocus()
        {
            base.OnFocus();
            m_characterPortrait.color = m_focusedCharacterColor;
            m_stats.SetActive(true);
            m_selectCharacterObjects.ShowCharacter(m_personajeAlta);
            // As the last sibling, the card draws on top of the other cards under the same parent.
            transform.SetAsLastSibling();
        }

        protected override void OnLostFocus()
        {
            base.OnLostFocus();
            m_characterPortrait.color = m_unfocusedCharacterColor;
            m_stats.SetActive(false);
        }

        /// <summary>
        /// Corresponde a la opción dentro del layout del panel de selección de personaje de algún jugador
        /// </summary>
        /// <param name="playerId"></param>
        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);
            //Si fue Alicia se dirige directamente al siguiente panel si se trata de un jugador, si se tratan de dos el control del jugador dos queda en espera
            if (m_isAlicia)
            {
                // The models are hidden because this path leaves character selection.
                m_selectCharacterObjects.gameObject.SetActive(false);
                if (m_selectCharacterDialogParent.m_numberPlayer == 1)
                {
                    // Records the "Historia" suit as taken by player 1, which the player 2 branch
                    // below checks.
                    m_characterSuitsState.SetAsChosen(1, "Historia");
                    m_globalGameStats.m_player1Character = m_suit;
                    
                    // In co-op, Rewired player index 1 being present and playing leads straight to
                    // player 2's screen with multiplayer set; otherwise the waiting dialog opens
                    // and m_inMultiplayerMode is left unchanged here.
                    if (m_mainMenuManager.m_2PModeEnabled == true)
                    {
                        //Si Cheetah está conectado se muestra el panel para seleccionar personaje, si no el panel de espera
                        if(ReInput.players.playerCount > 1)
                        {
                            if (ReInput.players.GetPlayer(1).isPlaying)
                            {
                                print("<color=FCB6FF>Hay mas de dos jugadores y el jugador 2 está activo, pasa directamente a selección de personaje 2</color>");
                                m_mainController.ShowScreen("SelectCharacter2Dialog");
                                //No puede ser asignado en arcade 
                                m_globalGameStats.m_inMultiplayerMode.Value = true;
                            }
                            else
                            {
                                print("<color=FF957C>Jugador 2 inactivo, abre el panel de espera</color>");
                                m_selectCharacterDialogParent.m_waitToSecondPlayerDialog.Show();
                            }
                        }
                        else
                        {
                            print("<color=FF957C>Menos de dos jugadores, abre el panel de espera</color>");
                            m_selectCharacterDialogParent.m_waitToSecondPlayerDialog.Show();
                        }
                    }
                    else
                    {
                        // Single player clears the multiplayer flag before leaving.
                        m_globalGameStats.m_inMultiplayerMode.Value = false;
                        GoToPlayIfNotSelectionMode();
                    }

                }
                else
                {
                    // If "Historia" is already taken, player 2 gets the alternative suit, so both
                    // players never get m_suit together.
                    if (m_characterSuitsState.IsSuitChosen("Historia"))
                    {
                        m_globalGameStats.m_player2Character = m_alternativeAliceSuit;
                    }
                    else
                    {
                        m_globalGameStats.m_player2Character = m_suit;
                    }
                    GoToPlayIfNotSelectionMode();
                }
                // Portrait comes from the PlayerStateManager stats on m_suit, so m_suit must carry
                // that component.
                m_playerPortrait.Value = m_suit.GetComponent<PlayerStateManager>().m_playableCharacterStats.m_playerIcon;
                Debug.Log("Elijo traje "+ m_suit.name);
            }
            else
            {
                // The dialog is unfocused before the suit panel opens so it stops taking input.
                m_selectCharacterDialogParent.IsFocused = false;
                // Screen name is this object's name plus the player number plus "SuitPanel", e.g.
                // for player 2 the name gets "2SuitPanel" appended.
                m_mainController.ShowScreen(name+ m_selectCharacterDialogParent.m_numberPlayer+"SuitPanel");
            }
        }

        private void GoToPlayIfNotSelectionMode()
        {
            // In arcade level selection a level is chosen next; otherwise play starts from level
            // 1.
            if (m_isArcadeLevelSelection.Value == true)
            {
                m_mainController.ShowScreen("SelectLevelDialog");
            }
            else
            {
                // Unfocusing stops further input during the fade.
                m_navigationScreen.IsFocused = false;
                // The handler is attached before Fade is called, so it is in place when the fade
                // finishes.
                m_fadeTrigger.OnFinishFade += delegate ()
                {
                    m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 1;
                    SceneManager.LoadScene("Loading");
                };
                m_fadeTrigger.Fade(Color.clear, Color.black, 0.5f);
            }
        }

        private void LockIfNotAvailable()
        {
            // Both branches set the blocked marker and m_isNavigable, so a later unlock fully
            // clears an earlier lock on the next enable.
            if (!m_characterSuitsState.CharacterUnlocked)
            {
                m_blocked.SetActive(true);
                m_isNavigable = false;
            }
            else
            {
                m_blocked.SetActive(false);
                m_isNavigable = true;
            }
        }
        /// <summary>
        /// Método que parte de que esta opción ya está siendo seleccionada para saber si debe moverse a la posición del panel o devolverse a su lugar original por lo que puede malinterpretar su propio estado
        /// </summary>
        /// <param name="selected"></param>
        public void SetSelectCharacterSuitState(bool selected, Transform newParent)
        {
            // Remembers the current parent, raises the card in that parent's space, then
            // reparents; SetParent with one argument keeps the world position, so the raise
            // carries over.
            if (selected)
            {
                m_originalParent = transform.parent;
                transform.localPosition += Vector3.up*m_selectionHeight;
                transform.SetParent(newParent);
                // While lifted out the card stops reacting to touch.
                m_isTouchable = false;
            }
            else
            {
                // Steps run in reverse: back to the remembered parent, on top of its siblings,
                // then lowered by the same height, so a true call followed by a false call leaves
                // the card where it started.
                transform.SetParent(m_originalParent);
                transform.SetAsLastSibling();
                transform.localPosition -= Vector3.up * m_selectionHeight;
                m_isTouchable = true;
            }
        }

    }
}
