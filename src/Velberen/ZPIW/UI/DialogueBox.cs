using System.Collections;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// This script is the controller of a dialogue box
    /// </summary>
    public class DialogueBox : MonoBehaviour
    {
        #region Public Values
        /// <summary>
        /// The manager of all dialgoues
        /// </summary>
        public PelvaNix.Multilanguage.MultilanguageStringsContainer m_dialogueContainer;

        /// <summary>
        /// The Japanese font
        /// </summary>
        public Font m_japaneseFont;

        /// <summary>
        /// The text of this dialogue box
        /// </summary>
        public Text m_text;

        /// <summary>
        /// The normal box
        /// </summary>
        public Sprite m_normalBox;

        /// <summary>
        /// The box that make the player to exclaim
        /// </summary>
        public Sprite m_exclamationBox;

        /// <summary>
        /// The background image of the dialgoue box
        /// </summary>
        public Image m_boxBackground;

        /// <summary>
        /// The image of the trianglular part of the dialogue box
        /// </summary>
        public Image m_dialogueTail;

        /// <summary>
        /// The size of the text
        /// </summary>
        public FloatReference m_originalFontSize;

        /// <summary>
        /// The value to know if the game is paused or not
        /// </summary>
        public BoolVariable m_isPause;
        #endregion

        #region Private Values
        /// <summary>
        /// The rect transform of the box
        /// </summary>
        private RectTransform m_rectTransform;

        /// <summary>
        /// The original size of the dialge tail
        /// </summary>
        private Vector2 m_nativeTailSize;
        #endregion

        #region Constants
        /// <summary>
        /// The width reference used to resize the box for 1280x720
        /// </summary>
        private const float WidthReference = 1280;

        /// <summary>
        /// The height reference used to resize the box for 1280x720
        /// </summary>
        private const float HeightReference = 720;

        /// <summary>
        /// The position of the tail box at 1280x720
        /// </summary>
        private const float TailHorizontalPositionDifference = 15;

        /// <summary>
        /// The position of the tail box at 1280x720
        /// </summary>
        private const float TailHeightDifference = -10;

        /// <summary>
        /// The minimum witdh for the text at 1280x720
        /// </summary>
        private const float MinimumTextWidth = 120;
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// The start method of the script
        /// </summary>
        private void Start()
        {
            // Cache the tail size as authored, because each tailed showing multiplies it by the
            // screen relation and it must be restored to this value when the box hides.
            m_nativeTailSize = m_dialogueTail.rectTransform.sizeDelta;
            m_text.gameObject.SetActive(false);
            m_boxBackground.gameObject.SetActive(false);
            m_dialogueTail.gameObject.SetActive(false);
            // The box starts hidden, so nothing is drawn until ShowDialogueCoroutine turns the
            // pieces on after the delay.
            m_rectTransform = GetComponent<RectTransform>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method shows the dialogue box on the screen
        /// </summary>
        /// <param name="actorToFollow">The enemy or player that use the dialgoue box, this param can be null</param>
        /// <param name="textId">The id of the text to get from the indicated dialogue box string container</param>
        /// <param name="timeToShow">The amount of time to wait to show the dialogue box</param>
        /// <param name="duration">The showing time of the dialogue box on the screen</param>
        /// <param name="maxWidth">The max width of the dialogue box</param>
        /// <param name="backgroundColor">The color of the dialogue box background</param>
        /// <param name="textColor">The text of the dialogue box</param>
        /// <param name="dialogueWorldPosition">THe absolute position of the Dialogue box in this spot, it is use in case no downscaling is need</param>
        /// <param name="messageOffset">The offset of the box from the actorToFollow or the dialogueWorldPosition spot</param>
        /// <param name="textScale">The scale of the text inside the message box</param>
        public void ShowDialogue(Transform actorToFollow, string textId, float timeToShow, float duration, float maxWidth, Color backgroundColor, Color textColor, Vector3 dialogueWorldPosition, Vector2 messageOffset, float textScale = 1, bool exclamationType = false, bool tailActive = false, float edgeRotation = 0, float backgroundAlpha = 1f)
        {
            // The font size is truncated to an int here, before the screen scaling. For example,
            // 24 * 0.75 gives 18. dialogueWorldPosition, edgeRotation and backgroundAlpha are
            // accepted but never passed on.
            StartCoroutine(ShowDialogueCoroutine(actorToFollow, textId, timeToShow, duration, maxWidth, (int)(m_originalFontSize.Value * textScale), messageOffset, backgroundColor, textColor, exclamationType, tailActive));
        }

        /// <summary>
        /// The coroutine that show the dialogue box
        /// </summary>
        /// <param name="actorToFollow">The enemy or player that use the dialgoue box, this param can be null</param>
        /// <param name="textId">The id of the text to get from the indicated dialogue box string container</param>
        /// <param name="timeToShow">The amount of time to wait to show the dialogue box</param>
        /// <param name="duration">The showing time of the dialogue box on the screen</param>
        /// <param name="maxWidth">The max width of the dialogue box</param>
        /// <param name="fontSize">The size of the text</param>
        /// <param name="messageOffset">The offset of the box from the actorToFollow</param>
        /// <param name="backgroundColor">The color of the dialogue box background</param>
        /// <param name="textColor">The text of the dialogue box</param>
        /// <returns>The coroutine</returns>
        private IEnumerator ShowDialogueCoroutine(Transform actorToFollow, string textId, float timeToShow, float duration, float maxWidth, int fontSize, Vector2 messageOffset, Color backgroundColor, Color textColor, bool exclamationType, bool tailActive)
        {
            // The delay only counts down while the game is not paused, so a pause during the wait
            // pushes the appearance back.
            yield return WaitForSecondsWithPause(timeToShow);

            //Declaremos las variables que nos harán falta para poder calcular la posición de la caja
            float screenRelation = Screen.height / HeightReference;

            //Used to position the dialgoue tail
            float horizontalTailPosition = 0;

            //Used to rotate the tail
            float tailAngle = 0;

            //Used to know if the dialogue is going to be following an entity or not
            bool hasEntity = false;

            // Every size is authored for a height of 720 and scaled by the real screen height. At
            // 1080 the relation is 1.5, so an offset of (60, 220) becomes (90, 330).
            messageOffset *= screenRelation;
            fontSize = Mathf.RoundToInt(fontSize * screenRelation);
            maxWidth *= screenRelation;
            
            Vector3 currentPosition;

            //En el caso de que el dialogo no sea una burbuja el dialgoue seguira al personaje
            if (actorToFollow != null)
            {
                hasEntity = true;

                // The screen point is clamped at y = 0, so an actor below the bottom edge still
                // gets its bubble drawn from the edge upward.
                currentPosition = Camera.main.WorldToScreenPoint(actorToFollow.position);

                if(currentPosition.y < 0)
                {
                    currentPosition[1] = 0;
                }

                currentPosition = new Vector3(currentPosition.x + messageOffset.x, currentPosition.y + messageOffset.y, 0);                
            }
            //En el caso de que lo sea se queda donde se ha instanciado
            else
            {
                // With no actor, the offset on its own is treated as an absolute screen position.
                currentPosition = new Vector3(messageOffset.x, messageOffset.y, 0);
            }
            m_rectTransform.position = currentPosition;

            //Cambiamos el color del texto y del fondo al color deseado
            m_boxBackground.color = backgroundColor;
            m_text.fontSize = fontSize;
            m_text.color = textColor;

            //Buscamos en el almacen de los diálogos el texto que le corresponde a este mensaje
            string dialogue = m_dialogueContainer.GetString(textId);
            // If no string is found for the id, the text from the previous showing is kept, which
            // matters because boxes are pooled.
            if (!string.IsNullOrEmpty(dialogue))
            {
                m_text.text = dialogue;
                // Localized strings store line breaks as a literal backslash-n, which has to
                // become a real newline before the text is measured.
                m_text.text = m_text.text.Replace("\\n", "\n");
            }

            //Y comprobamos que el texto no se pase del limite de tamaño máximo de caja
            if (m_text.preferredWidth > maxWidth)
            {
                // The height is set to one line of font size for now, and the check below grows it
                // when the text wraps.
                m_text.rectTransform.sizeDelta = new Vector2(maxWidth, fontSize);
            }
            //En el caso de que el texto tenga menos tamaño que el minimo de caja le ponemos ese tamaño de minimo
            else
            {
                // Narrow texts are widened to the minimum. For example, 120 at 720p becomes 180 at
                // 1080p, but never wider than maxWidth.
                m_text.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(m_text.preferredWidth, MinimumTextWidth * screenRelation, maxWidth), fontSize);                
            }

            //Comprobamos si el texto se pasa de la altura máxima
            if (m_text.preferredHeight > m_text.rectTransform.sizeDelta.y)
            {
                // The preferred height is already in screen pixels.
                m_text.rectTransform.sizeDelta = new Vector2(m_text.rectTransform.sizeDelta.x, m_text.preferredHeight);
            }

            //Necesitamos cambiar el sprite dependiendo de si es Normal o burbuja
            if(exclamationType)
            {
                //Cambiamos la caja en el caso de que hayamos cambiado de idioma (como la caja de admiración es exagerada, es más grande que la normal)
                m_boxBackground.sprite = m_exclamationBox;
                // The exclamation sprite gets a taller margin (2x height instead of 1.5x) because
                // its shape is exaggerated.
                m_boxBackground.rectTransform.sizeDelta = new Vector2(m_text.rectTransform.sizeDelta.x * 1.5f, m_text.rectTransform.sizeDelta.y * 2);
            }
            else
            {
                //Cambiamos la caja en el caso de que hayamos cambiado de idioma
                m_boxBackground.sprite = m_normalBox;
                m_boxBackground.rectTransform.sizeDelta = new Vector2(m_text.rectTransform.sizeDelta.x * 1.5f, m_text.rectTransform.sizeDelta.y * 1.5f);
            }        

            //Le pedimos al dialgoue tail que se ponga en su sitio y gire en el caso del que el dialogue box sea normal y la propiedad de la tail box este activa
            if (tailActive && !exclamationType)
            {
                // This puts the tail near the left edge of the background, in 720p units as the
                // position below scales it. For example, a 300 wide background gives -150 + 15 = -135.
                horizontalTailPosition = m_boxBackground.rectTransform.sizeDelta.x / screenRelation * -0.5f + TailHorizontalPositionDifference;
                m_dialogueTail.rectTransform.position = new Vector2(m_rectTransform.position.x + (horizontalTailPosition * screenRelation), m_rectTransform.position.y + (TailHeightDifference * screenRelation));
                // This scaling adds up on every tailed showing, so the size is reset at the end of
                // the coroutine.
                m_dialogueTail.rectTransform.sizeDelta *= screenRelation;
                m_dialogueTail.gameObject.SetActive(true);
            }

            //Mostramos la caja con el texto en el canvas
            m_text.gameObject.SetActive(true);
            m_boxBackground.gameObject.SetActive(true);

            // The elapsed time only advances while the game is unpaused, so the box stays visible
            // during a pause.
            float steep = 0;
            while (steep < duration)
            {
                //Si el juego esta pausado dejamos de contar
                if (!m_isPause.Value)
                {
                    steep += Time.deltaTime;

                    //En el caso de que la caja de dialogo siga a un personaje ... seguimos al personaje (al mismo tiempo que la caja del dialogo box, no es la misma que la actualizamos de pasada)
                    if (hasEntity)
                    {
                        // If the followed actor is destroyed or deactivated, the box closes early.
                        if (actorToFollow != null)
                        {
                            if (actorToFollow.gameObject.activeSelf)
                            {
                                // The box closes as soon as the followed enemy dies, or the
                                // followed destructible element runs out of energy.
                                if (actorToFollow.GetComponent<Entities.EnemyCollisionVolume>() != null && actorToFollow.GetComponent<Entities.EnemyCollisionVolume>().m_enemy.m_isDead)
                                {
                                    steep = duration;
                                    break;
                                }

                                if (actorToFollow.GetComponent<Entities.Enemy>() != null && actorToFollow.GetComponent<Entities.Enemy>().m_isDead)
                                {
                                    steep = duration;
                                    break;
                                }

                                if (actorToFollow.GetComponent<Entities.DestructibleElement>() != null && actorToFollow.GetComponent<Entities.DestructibleElement>().m_parameters.m_energia <= 0)
                                {
                                    steep = duration;
                                    break;
                                }

                                currentPosition = Camera.main.WorldToScreenPoint(actorToFollow.position);
                                // Depth is zeroed so the UI element stays on the canvas plane.
                                currentPosition[2] = 0;

                                if (currentPosition.y < 0)
                                {
                                    currentPosition[1] = 0;
                                }

                                currentPosition = new Vector3(currentPosition.x + messageOffset.x, currentPosition.y + messageOffset.y, 0);
                                m_rectTransform.position = currentPosition;

                                //Actualizamos la posición de la Dialogue tail con esta misma lógica (en el caso de que sea una caja normal)
                                if (tailActive && !exclamationType)
                                {
                                    m_dialogueTail.rectTransform.position = new Vector2(currentPosition.x + (horizontalTailPosition * screenRelation), m_rectTransform.position.y + (TailHeightDifference * screenRelation));
                                }
                            }
                            else
                            {   
                                break;
                            }
                        }
                        else
                        {                            
                            break;
                        }
                    }

                    // The loop yields once per frame whether paused or not, so it never blocks the
                    // main thread.
                    yield return null;
                }
                else
                {
                    yield return null;
                }
            }

            //Ocultamos la caja
            m_text.gameObject.SetActive(false);
            m_boxBackground.gameObject.SetActive(false);

            //Desactivamos la cola del dialoge box
            m_dialogueTail.gameObject.SetActive(false);
            // The tail is restored to its native size so the next showing of this pooled box
            // scales from the same base.
            m_dialogueTail.rectTransform.sizeDelta = m_nativeTailSize;

            // The box deactivates itself so the object pool can hand it out again.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A coroutine that waits the indicated time
        /// </summary>
        /// <param name="time">The time to wait</param>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            // This runs on this component, so deactivating or destroying the box also stops the
            // wait.
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// The corouine of the temporal spawn rate modifier
        /// </summary>
        /// <param name="time">The time of the coroutine</param>
        /// <returns>The coroutine</returns>
        public IEnumerator PauseRoutine(float time)
        {
            while(time > 0)
            {
                // It yields before subtracting, so even a time of 0 waits one frame.
                yield return null;

                if(!m_isPause.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            //Wait for one frame for the deactivation of the message to the end of the frame
            yield return new WaitForEndOfFrame();
        }
        #endregion
    }
}
