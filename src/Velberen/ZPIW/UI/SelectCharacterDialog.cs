/*
 * Character selection screen; m_numberPlayer (1 or 2) tells which player's choice it handles.
 * Showing it fades the main menu background out, resets every suit choice when it is player 1's
 * screen, and labels the chosen mode as single or co-op in the current language; hiding it fades
 * the background back in. Left and Right move between character options, and Back returns player 1
 * to "ArcadeDialog" and player 2 to "SelectCharacter1Dialog". On a controller disconnection, a
 * focused player 2 screen returns to player 1's unless Rewired still reports player index 1 as
 * playing.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using PelvaNix;
using PelvaNix.InputSystem;
using PelvaNix.Multilanguage;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class SelectCharacterDialog : UINavigationScreen
    {
        /// <summary>
        /// 1 for player 1, 2 for player 2
        /// </summary>
        [TitleAttribute("Other")]
        [Range(1,2)]
        public int m_numberPlayer;
        public AudioData m_onBackSound;

        [SerializeField]
        GameObject m_pairControllersInfo;
        [SerializeField]
        GameObject m_background;
        [SerializeField]
        GameObject m_selectCharacterObjects;
        [SerializeField]
        List <CharacterSuitsState> m_suitsContainers;

        int m_currentCharacterSelectedIndex;
        /// <summary>
        /// Cached in Initialize from m_background; HideOnBack changes its alpha.
        /// </summary>
        Image m_backgroundImage;

        [TitleAttribute("Transition Parameters")]
        public Image m_mainMenuBackground;
        public HorizontalLayoutGroup m_leyenda;
        [FoldoutGroup("Background Transition Parameters")]
        public float m_backgroundFadeInDuration = 0.25f;
        [FoldoutGroup("Background Transition Parameters")]
        public Ease m_backgroundFadeInEase = Ease.OutExpo;
        [FoldoutGroup("Background Transition Parameters")]
        public float m_backgroundFadeOutDuration = 0.15f;
        [FoldoutGroup("Background Transition Parameters")]
        public Ease m_backgroundFadeOutEase = Ease.InSine;
        RectTransform m_leyendaRectTransform;
        /// <summary>
        /// Holds the running main menu background fade, so Show and Hide can stop it before
        /// starting the opposite fade.
        /// </summary>
        Tween m_backgroundFadeTween;
        #region CO-OP

        [TitleAttribute("Transition for Co-op")]
        public WaitToSecondPlayerDialog m_waitToSecondPlayerDialog;
        //Declaration in inspector
        public Text m_coopModeLabel;
        #endregion
        public MainMenuManager m_mainMenuManager;
        public MultilanguageStringsContainer m_uiMultilanguageStringsContainer;
        public LocalizationFontContainer m_localizationFontContainer;

        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            // m_background must carry an Image, since HideOnBack edits its color.
            m_backgroundImage = m_background.GetComponent<Image>();
            // The controller pairing info is turned on only on Nintendo Switch; on other platforms
            // it keeps whatever active state the scene gave it.
            if(PlatformManager.Instance.CURRENT_PLATFORM == Platform.NintendoSwitch)
            {
                m_pairControllersInfo.SetActive(true);
            }
            m_leyendaRectTransform = m_leyenda.GetComponent<RectTransform>();
        }

        protected override void OnVisible()
        {
            base.OnVisible();

            // The background overlay is hidden each time this screen becomes visible; HideOnBack
            // turns it on again at 0.2 alpha.
            m_background.SetActive(false);
        }

        protected override void OnFocus()
        {
            base.OnFocus();

            m_selectCharacterObjects.SetActive(true);
        }

        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);
            // Forces the legend's layout to be computed now rather than later in the frame, so its
            // sizes are right as soon as the screen shows.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_leyendaRectTransform);
            // Kill(false) stops a fade still running from Show or Hide without completing it, so
            // two tweens never drive the alpha at once; the new fade starts from the alpha already
            // reached.
            m_backgroundFadeTween.Kill(false);
            // Alpha goes to 0, fading the main menu background out while this screen is shown.
            m_backgroundFadeTween = m_mainMenuBackground.DOFade(0, m_backgroundFadeInDuration).SetEase(m_backgroundFadeInEase);
            //Si se entra a este panel se restablece la elección de los personajes para limpiar la transición de selección de traje
            if (m_numberPlayer == 1)
            {
                print("Al activarse "+name+ "; SE RESETEAN TODOS LOS TRAJES ESCOGIDOS");
                //Establecer todo como no escogido implica deshabilitar todo lo que había habilitado en SelectSuitOption
                foreach (CharacterSuitsState characterSuitState in m_suitsContainers)
                {
                    characterSuitState.Restart();
                }
            }

            //Actualizar el modo de juego que se escogió previamente
            if(m_mainMenuManager.m_2PModeEnabled == false)
            {
                m_coopModeLabel.text = m_uiMultilanguageStringsContainer.GetString("ID_OPCION_INDIVIDUAL");
            }
            else
            {
                m_coopModeLabel.text = m_uiMultilanguageStringsContainer.GetString("ID_OPCION_COOP");
            }
            // Uses the font meant for UI text in the current language.
            m_coopModeLabel.font = m_localizationFontContainer.GetFont(LocalizationFontContainer.TypeOfText.UI);
        }

        public override void Hide()
        {
            base.Hide();
            m_backgroundFadeTween.Kill(false);
            // Alpha back to 1 brings the main menu background back.
            m_backgroundFadeTween = m_mainMenuBackground.DOFade(1, m_backgroundFadeOutDuration).SetEase(m_backgroundFadeOutEase);
        }

        public void RemoveFromOptionsList(AUIOption option)
        {
            // Rebuilds the options array without the given option; List.Remove drops only the
            // first match and changes nothing if the option is absent.
            List <AUIOption> optionsList = m_options.ToList();
            optionsList.Remove(option);
            m_options = optionsList.ToArray();
        }

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Left");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Right");
                m_playersInput[i].AddInputEventDelegate(HideOnBack, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Removal matches on the delegate alone, clearing the handlers InitInput added
                // whatever their action name.
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
                m_playersInput[i].RemoveInputEventDelegate(HideOnBack);
            }
        }

        protected override void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            // Only a focused player 2 screen reacts; player 1's screen ignores disconnections.
            if(IsFocused && m_numberPlayer == 2)
            {
                //Se va a preguntar por el indice 1 del jugador como una forma mas eficiente de ver si el jugador 2 está desconectado
                if(ReInput.players.playerCount > 1)
                {
                    if (ReInput.players.GetPlayer(1).isPlaying)
                    {
                        Debug.Log("Se han desconectado mandos, pero el jugador 2 sigue activo");
                        return;
                    }
                }
                //El menú de selección del jugador 2 se desactivará y el diálogo redirigirá a desempatar en el panel del jugador 1
                m_mainController.ShowScreen("SelectCharacter1Dialog", null);
            }
        }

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
            if (IsFocused)
            {
                // The back sound plays before either navigation below.
                AudioManager.Instance.Play(this, m_onBackSound, false, null, Vector3.zero);
                //Si es la selección de personaje del jugador 2 debe devolverse al menú de selección del jugador 1 en el diálogo
                if (m_numberPlayer == 1)
                {
                    // Going back from player 1 hides the character models and turns the background
                    // overlay on with its alpha set to 0.2, keeping its RGB.
                    m_mainController.ShowScreen("ArcadeDialog");
                    m_selectCharacterObjects.SetActive(false);
                    m_background.SetActive(true);
                    Color tempColor = m_backgroundImage.color;
                    tempColor.a = 0.2f;
                    m_backgroundImage.color = tempColor;
                } else
                {
                    // Player 2's Back returns to player 1's selection instead of leaving character
                    // selection.
                    m_mainController.ShowScreen("SelectCharacter1Dialog");
                }
            }
        }
    }
}
