/*
 * Runs the end-credits screen. When enabled, it scrolls the staff roll to a target height at a
 * constant speed and records the match result straight away rather than after the roll. When the
 * scroll finishes, it fades in the end text and then the continue prompt.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class CreditsManager : MonoBehaviour
    {
        public Text m_staffRollText;

        public Text m_endText;

        public Text m_continueText;

        public Image m_continueIcon;

        public float m_staffRollDuration;

        public float m_staffRollHeightTarget;

        public float m_fadeInDuration;

        public float m_endMessagesWait;

        public IntVariable m_matchGameCurrentScore;
        public FloatVariable m_matchGameMaxIndividualScore;
        public FloatVariable m_matchGameMaxCoopScore;
        public BoolVariable m_inMultiplayerMode;
        public GlobalGameStats m_globalGameStats;
        public MatchGameSaveData m_matchGameSaveData;

        bool m_creditsFinished = false;

        private void OnEnable()
        {
            m_staffRollText.rectTransform.DOAnchorPosY(m_staffRollHeightTarget, m_staffRollDuration).SetEase(Ease.Linear).OnComplete(ShowEndMessages);
            TrySaveMatchGameScore();
        }

        private void TrySaveMatchGameScore()
        {
            // In Arcade, the score updates a stored best, with separate records for co-op and
            // solo. In Historia, the halfway-save flag is cleared instead.
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Arcade)
            {
                if (m_inMultiplayerMode.Value)
                {
                    // The stored best changes only on a strictly higher score. For example, a
                    // current 5000 against a best of 4800 becomes 5000, while 4800 against 4800
                    // leaves it as it is.
                    if (m_matchGameCurrentScore.Value > m_matchGameMaxCoopScore.Value)
                    {
                        m_matchGameMaxCoopScore.Value = m_matchGameCurrentScore.Value;
                    }
                }
                else
                {
                    if (m_matchGameCurrentScore.Value > m_matchGameMaxIndividualScore.Value)
                    {
                        m_matchGameMaxIndividualScore.Value = m_matchGameCurrentScore.Value;
                    }
                }
            }
            else if(m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                m_matchGameSaveData.m_existsHalfwayMatchGame = false;
            }

            // Saving runs in every game mode, including modes that match neither branch above.
            PersistentDataManager.Instance.SaveData();
        }

        private void ShowEndMessages()
        {
            // With m_endMessagesWait at 1, the end text begins fading at 1 s, and the icon and
            // continue text begin together at 2 s, each lasting m_fadeInDuration.
            m_endText.DOFade(1.0f, m_fadeInDuration).SetDelay(m_endMessagesWait);
            m_continueIcon.DOFade(1.0f, m_fadeInDuration).SetDelay(m_endMessagesWait * 2.0f);
            m_continueText.DOFade(1.0f, m_fadeInDuration).SetDelay(m_endMessagesWait * 2.0f);
        }
    }
}
