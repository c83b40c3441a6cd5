/*
 * Runs the end-of-level result screen. InitializeResultScreenUI clears the value texts, shifts the
 * labels 600 units left and hides the title and total label. StartResultScreenSequence then shows
 * and pulses the title, sets the cameras, moves the title and slides the labels in. When the total
 * label's fade-in finishes it calls CountResults, which runs one tally coroutine per player: time
 * bonus first, then the combo multiplier, then destruction. Initialize must run first, because it
 * creates the pulse tween that the sequence plays.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using UnityEngine.UI;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ResultScreenUI : MonoBehaviour
    {
        // ---------------------------------------------------------------
        //  Inspector properties
        // ---------------------------------------------------------------
        public RectTransform m_stageClearedSprite;
        public RectTransform m_timeBonusLabel;
        public RectTransform m_comboLabel;
        public RectTransform m_destructionLabel;

        public Text m_timeBonusValueText;

        public Text m_comboValueTextP1;
        public Text m_destructionValueTextP1;
        public Text m_totalScoreValueTextP1;

        public Text m_comboValueTextP2;
        public Text m_destructionValueTextP2;
        public Text m_totalScoreValueTextP2;

        public Text m_totalScoreLabel;

        public GameObject m_continueToNextLevelOption;

        public BoolVariable m_inMultiplayerMode;

        public IntVariable m_currentMaxComboP1;
        public IntVariable m_currentDestructionPercentageP1;
        public IntVariable m_currentScoreP1;
        public IntVariable m_currentMaxComboP2;
        public IntVariable m_currentDestructionPercentageP2;
        public IntVariable m_currentScoreP2;

        /// <summary>
        /// Set by other code. The tallies count up to this value in steps of ScoreForSecond.
        /// </summary>
        [HideInInspector]
        public float m_targetTimeBonus;

        public AudioData m_countSoundEffect;
        public AudioData m_comboSoundEffect;

        // ---------------------------------------------------------------
        //  Constants
        // ---------------------------------------------------------------
        private const float ScaleDuration       = 1.5f;
        /// <summary>
        /// The labels start this far left of their layout position, and the sequence slides them to
        /// x = -100.
        /// </summary>
        private const float LabelDistance       = 600f;
        private const float LabelMovementDuration = 1f;
        private const float StartDelay          = 3f;
        private const float FadeDuration        = 0.5f;
        /// <summary>
        /// This amount is added to both the bonus and the total on each frame of the time-bonus
        /// count.
        /// </summary>
        private const int   ScoreForSecond      = 100;
        private const int   MaxDestructionScore = 10000;

        // ---------------------------------------------------------------
        //  Private state
        // ---------------------------------------------------------------
        private CanvasGroup m_canvasGroup;
        /// <summary>
        /// An endless yoyo scale pulse, created paused in InitializeResultScreenUI and played in
        /// StartResultScreenSequence.
        /// </summary>
        private Tween       m_stageClearedScale;

        // ---------------------------------------------------------------
        //  Public API
        // ---------------------------------------------------------------

        /// <summary>Sets all labels off-screen and initialises tweens.</summary>
        public void InitializeResultScreenUI()
        {
            // Scales to 1.05 and back forever. Pausing it means it only starts with the result
            // sequence.
            m_stageClearedScale = m_stageClearedSprite
                .DOScale(Vector3.one * 1.05f, ScaleDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .Pause();

            m_timeBonusValueText.text         = string.Empty;
            m_comboValueTextP1.text           = string.Empty;
            m_destructionValueTextP1.text     = string.Empty;
            m_totalScoreValueTextP1.text      = string.Empty;

            // This subtracts from the current position. Calling it twice moves the labels 1200
            // away, but the slide-in targets the absolute value -100, so they still arrive.
            m_timeBonusLabel.anchoredPosition    -= Vector2.right * LabelDistance;
            m_comboLabel.anchoredPosition        -= Vector2.right * LabelDistance;
            m_destructionLabel.anchoredPosition  -= Vector2.right * LabelDistance;

            // A zero-duration fade sets alpha instantly.
            m_totalScoreLabel.DOFade(0f, 0f);
            m_stageClearedSprite.gameObject.GetComponent<Text>().DOFade(0f, 0f);

            // The player 2 texts are cleared only in multiplayer.
            if (m_inMultiplayerMode.Value)
            {
                m_comboValueTextP2.text      = string.Empty;
                m_destructionValueTextP2.text = string.Empty;
                m_totalScoreValueTextP2.text  = string.Empty;
            }
        }

        /// <summary>Kicks off the full result-screen animation sequence.</summary>
        public void StartResultScreenSequence()
        {
            // Snaps the title to the centre and makes it visible at once before it starts pulsing.
            m_stageClearedSprite.anchoredPosition = new Vector2(0f, 0f);
            m_stageClearedSprite.gameObject.GetComponent<Text>().DOFade(1f, 0f);
            m_stageClearedScale.Play();

            // The main camera's parent must carry CameraResultScreenBehaviour. It receives the
            // same StartDelay used by the title tweens below.
            Camera.main.transform.parent
                .GetComponent<CameraResultScreenBehaviour>()
                .SetResultScreenCameras(0.5f, StartDelay);

            var sequence = DOTween.Sequence();

            sequence.Insert(0f,  m_stageClearedSprite
                .DOAnchorPos(new Vector2(-150f, 260f), 1f)
                .SetDelay(StartDelay));

            // When this fade completes, CountResults starts the tallies, so the counting waits for
            // the label to appear.
            sequence.Insert(0f, m_totalScoreLabel
                .DOFade(1f, FadeDuration)
                .OnComplete(CountResults)
                .SetDelay(StartDelay + 1f));

            // Each appended slide starts after what is already in the sequence, so the three
            // labels enter one after another, each taking one second.
            sequence.Append(m_timeBonusLabel
                .DOAnchorPosX(-100f, 1f)
                .SetEase(Ease.OutQuint));

            sequence.Append(m_comboLabel
                .DOAnchorPosX(-100f, 1f)
                .SetEase(Ease.OutQuint));

            sequence.Append(m_destructionLabel
                .DOAnchorPosX(-100f, 1f)
                .SetEase(Ease.OutQuint));
        }

        /// <summary>Starts the numeric tally coroutines for each player.</summary>
        public void CountResults()
        {
            StartCoroutine(CountResultsCoroutineP1());

            // In single player only player 1 is tallied, and the player 2 texts stay hidden.
            if (!m_inMultiplayerMode.Value) return;

            m_comboValueTextP2.gameObject.SetActive(true);
            m_destructionValueTextP2.gameObject.SetActive(true);
            m_totalScoreValueTextP2.gameObject.SetActive(true);
            StartCoroutine(CountResultsCoroutineP2());
        }

        // ---------------------------------------------------------------
        //  Internal coroutines
        // ---------------------------------------------------------------

        private IEnumerator CountResultsCoroutineP1()
        {
            // The bonus and destruction counters start at zero; the running total starts from the
            // level score.
            int time        = 0;
            int destruction = 0;
            int scoreP1     = m_currentScoreP1.Value;

            m_totalScoreValueTextP1.text = m_currentScoreP1.Value.ToString();
            AudioManager.Instance.Play(this, m_countSoundEffect);

            // Adds whole steps until the target is reached or passed. For a target of 1250, step
            // 12 gives 1200, which is still below, so step 13 shows 1300. With a target of 0 or
            // less the loop is skipped and the bonus text stays empty.
            while (time < m_targetTimeBonus)
            {
                time    += ScoreForSecond;
                scoreP1 += ScoreForSecond;
                m_timeBonusValueText.text    = time.ToString();
                m_totalScoreValueTextP1.text = scoreP1.ToString();
                yield return new WaitForEndOfFrame();
            }

            AudioManager.Instance.Stop(this, m_countSoundEffect);
            // A pause between the time-bonus count and the combo reveal.
            yield return new WaitForSeconds(0.5f);

            AudioManager.Instance.Play(this, m_comboSoundEffect);
            m_comboValueTextP1.text = m_currentMaxComboP1.Value.ToString();
            yield return new WaitForSeconds(1f);

            // The counted bonus is multiplied by the combo minus one. For example, 1300 with combo
            // 3 adds 2600, and combo 1 adds nothing.
            scoreP1 += time * (m_currentMaxComboP1.Value - 1);
            m_totalScoreValueTextP1.text = scoreP1.ToString();
            AudioManager.Instance.Play(this, m_countSoundEffect);
            m_destructionValueTextP1.text = "0%";

            // A float copy is used for the display, so scoreP1 itself does not include
            // destruction. Each percent adds 100, so 45% shows the total plus 4500.
            float tempScore = scoreP1;
            while (destruction < m_currentDestructionPercentageP1.Value)
            {
                destruction++;
                tempScore    += 100f;
                m_destructionValueTextP1.text = $"{destruction}%";
                m_totalScoreValueTextP1.text  = Mathf.RoundToInt(tempScore).ToString();
                yield return new WaitForEndOfFrame();
            }

            AudioManager.Instance.Stop(this, m_countSoundEffect);
            // Only player 1's tally enables the continue option, so it appears when player 1
            // finishes, whatever player 2 is doing.
            m_continueToNextLevelOption.SetActive(true);
            yield return null;
        }

        /// <summary>
        /// Same steps as the player 1 tally, but on the player 2 texts and variables, and it ends
        /// without enabling the continue option.
        /// </summary>
        private IEnumerator CountResultsCoroutineP2()
        {
            int time        = 0;
            int destruction = 0;
            int scoreP2     = m_currentScoreP2.Value;

            m_totalScoreValueTextP2.text = m_currentScoreP2.Value.ToString();
            AudioManager.Instance.Play(this, m_countSoundEffect);

            while (time < m_targetTimeBonus)
            {
                time    += ScoreForSecond;
                scoreP2 += ScoreForSecond;
                // Both tallies write this shared bonus text in the same frames with the same
                // values.
                m_timeBonusValueText.text    = time.ToString();
                m_totalScoreValueTextP2.text = scoreP2.ToString();
                yield return new WaitForEndOfFrame();
            }

            AudioManager.Instance.Stop(this, m_countSoundEffect);
            yield return new WaitForSeconds(0.5f);

            AudioManager.Instance.Play(this, m_comboSoundEffect);
            m_comboValueTextP2.text = m_currentMaxComboP2.Value.ToString();
            yield return new WaitForSeconds(1f);

            scoreP2 += time * (m_currentMaxComboP2.Value - 1);
            m_totalScoreValueTextP2.text = scoreP2.ToString();
            AudioManager.Instance.Play(this, m_countSoundEffect);
            m_destructionValueTextP2.text = "0%";

            float tempScore = scoreP2;
            while (destruction < m_currentDestructionPercentageP2.Value)
            {
                destruction++;
                tempScore    += 100f;
                m_destructionValueTextP2.text = $"{destruction}%";
                m_totalScoreValueTextP2.text  = Mathf.RoundToInt(tempScore).ToString();
                yield return new WaitForEndOfFrame();
            }

            AudioManager.Instance.Stop(this, m_countSoundEffect);
            yield return null;
        }
    }
}
