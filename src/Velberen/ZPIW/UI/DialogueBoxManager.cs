using Velberen.Plugins.Utils;
using PelvaNix.Multilanguage;
using PelvaNix;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// This script is the manager of the dialogue box instantion/activation
    /// </summary>
    public class DialogueBoxManager : MonoBehaviour
    {
        #region Public Values
        /// <summary>
        /// The manager of the dialogues
        /// </summary>
        public DialogueBox m_dialogueBox;

        /// <summary>
        /// The reference to the current language ot the game
        /// </summary>
        public StringVariable m_currentLanguage;

        /// <summary>
        /// The localization font container component
        /// </summary>
        public LocalizationFontContainer m_localizationFontContainer;

        /// <summary>
        /// The spanish font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_spanishFont;

        /// <summary>
        /// The english font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_englishFont;

        /// <summary>
        /// The italian font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_italianFont;

        /// <summary>
        /// The german font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_germanFont;

        /// <summary>
        /// The french font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_frenchFont;

        /// <summary>
        /// The japanese font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_japaneseFont;

        /// <summary>
        /// The korean font
        /// </summary>
        [FoldoutGroup("Language")]
        public Font m_koreanFont;
        #endregion

        #region Private Values
        /// <summary>
        /// The current Dialgoue box being showed on the screen
        /// </summary>
        private DialogueBox m_currentDialogueBox;
        #endregion

        #region MonoBehaviour Methods
        public void Awake()
        {
            if(m_localizationFontContainer != null)
            {
                // The font is set on the pool prefab, so every instance taken from the pool
                // afterwards uses the localized event font.
                m_dialogueBox.m_text.font = m_localizationFontContainer.GetFont(LocalizationFontContainer.TypeOfText.Event);
            }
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
        /// <param name="dialogueWorldPosition">The absolute position of the Dialogue box in this spot, it is use in case no downscaling is need</param>
        /// <param name="messageOffset">The offset of the box from the actorToFollow or the dialogueWorldPosition spot</param>
        /// <param name="textScale">The scale of the text inside the message box</param>
        public void ShowDialogueBox(Transform actorToFollow, string textId, float timeToShow, float duration, float maxWidth, Color backgroundColor, Color textColor, Vector3 dialogueWorldPosition, Vector2 messageOffset, float textScale = 1, bool exclamationType = false, bool tailActive = false, float edgeRotation = 0, float backgroundAlpha = 1f)
        {
            // Each call takes a new pooled box, so several dialogues can be shown at once. Only
            // the latest one is kept in m_currentDialogueBox.
            m_currentDialogueBox = ObjectPoolingManager.Instance.GetObject(m_dialogueBox.gameObject, true).GetComponent<DialogueBox>();
            // The box is activated before ShowDialogue because StartCoroutine cannot run on an
            // inactive object.
            m_currentDialogueBox.gameObject.SetActive(true);
            // The box is parented under this manager so it is drawn on this manager's canvas.
            m_currentDialogueBox.transform.SetParent(transform);
            m_currentDialogueBox.ShowDialogue(actorToFollow, textId, timeToShow, duration, maxWidth, backgroundColor, textColor, dialogueWorldPosition, messageOffset, textScale, exclamationType, tailActive, edgeRotation, backgroundAlpha);
        }
        #endregion

        #region Debug Methods
        /// <summary>
        /// This method test the player dialgoues
        /// </summary>
        [Button("Dialogo de prueba Momotaro", ButtonSizes.Medium)]
        public void TestPlayerDialogue()
        {
            m_currentDialogueBox = ObjectPoolingManager.Instance.GetObject(m_dialogueBox.gameObject, true).GetComponent<DialogueBox>();
            m_currentDialogueBox.gameObject.SetActive(true);
            m_currentDialogueBox.transform.SetParent(transform);
            m_currentDialogueBox.ShowDialogue(LevelManager.Instance.m_player1.transform, "ID_OP_2", 0.5f, 10, 300, Color.white, Color.black, Vector3.zero, new Vector2(60, 220), 1);
        }

        /// <summary>
        /// This method test the player dialgoues
        /// </summary>
        [Button("Dialogo de prueba Zombi", ButtonSizes.Medium)]
        public void TestPlayerEnemy()
        {
            Transform testEnemyTransform = null;

            // This debug button only follows the enemy if an instance with this exact name exists.
            // Otherwise it shows the box at the offset as a screen position.
            if(GameObject.Find("01_piruleta(Clone)") != null)
            {
                testEnemyTransform = GameObject.Find("01_piruleta(Clone)").transform;
            }

            m_currentDialogueBox = ObjectPoolingManager.Instance.GetObject(m_dialogueBox.gameObject, true).GetComponent<DialogueBox>();
            m_currentDialogueBox.gameObject.SetActive(true);
            m_currentDialogueBox.transform.SetParent(transform);
            m_currentDialogueBox.ShowDialogue(testEnemyTransform, "ID_OP_1", 0.5f, 10, 300, new Color(1, 0.45098f, 0.786851f, 1), Color.black, Vector3.zero, new Vector2(-60, 220), 0.75f, true);
        }
        #endregion
    }
}
