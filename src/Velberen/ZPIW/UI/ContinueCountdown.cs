using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class ContinueCountdown : MonoBehaviour
    {
        #region Serialized Fields

        /// <summary>
        /// The value of the game over text
        /// </summary>
        [SerializeField]
        private GameObject m_gameOverMessage;
        [SerializeField]
        private GlobalGameStats m_globalGameStats;
        [SerializeField]
        private MatchGameSaveData m_saveData;

        #endregion

        #region Private Values

        /// <summary>
        /// The Tween for the countdown
        /// </summary>
        private Tween m_countTween;

        /// <summary>
        /// The text component 
        /// </summary>
        private Text m_text;

        /// <summary>
        /// The countdown value to start from every time the object is enabled
        /// </summary>
        private float m_startTime;

        #endregion

        #region Public Values

        /// <summary>
        /// The time scale of the tween
        /// </summary>
        public float m_countdownTimeScale = 2f / 3f;

        /// <summary>
        /// The current time variable
        /// </summary>
        public float currentTime = 10;

        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Stores the initial countdown value
        /// </summary>
        private void Awake()
        {
            m_startTime = currentTime;
        }

        /// <summary>
        /// Builds the countdown every time the object is enabled
        /// </summary>
        private void OnEnable()
        {
            currentTime = m_startTime;
            // This component expects a Text on the same object and a ContinueGameOverDialog on its
            // parent.
            m_text = GetComponent<Text>();

            // Reescale the target value of the tween with the countdown's time scale
            float targetCount = currentTime * 1f / m_countdownTimeScale;

            // Init the tween
            m_countTween = DOTween.To(
                () => currentTime,
                x => currentTime = x,
                0,
                targetCount)
                .SetEase(Ease.Linear)
                .SetDelay(1f / m_countdownTimeScale);

            // On every change of currentTime...
            m_countTween.onUpdate = () =>
            {
                // ... update the text with the truncated currentTime
                m_text.text = ((int)currentTime).ToString();
            };

            // On complete the tween...
            m_countTween.onComplete = () =>
            {
                // The progress is saved before the screen hides, so timing out keeps the score but
                // spends a credit.
                TrySaveData();
                // Activate the game over message
                m_gameOverMessage.SetActive(true);

                // Hide the UI
                transform.parent.GetComponent<ContinueGameOverDialog>().Hide();
            };
        }

        private void TrySaveData()
        {
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                // Nothing stops credits from going below zero here.
                m_saveData.m_credits--;
                m_saveData.m_lives = 2;
                m_saveData.m_levelId = m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed;
                m_saveData.m_flamethrowerAmmo = 25;
                m_saveData.m_heavyMachinegunAmmo = 50;
                m_saveData.m_grenadeAmmo = 3;
                m_saveData.m_score = PersistentDataManager.Instance.m_persistentData.m_matchGameCurrentScore.Value;
                m_saveData.m_existsHalfwayMatchGame = true;

                PersistentDataManager.Instance.SaveData();
            }
        }

        /// <summary>
        /// This method will manager the actions on disable
        /// </summary>
        void OnDisable()
        {
            // Killing the tween on disable stops a hidden countdown from saving or showing game
            // over later.
            m_countTween.Kill();
        }

        #endregion
    }
}
