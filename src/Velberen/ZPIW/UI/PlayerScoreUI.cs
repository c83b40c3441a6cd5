/*
 * Counts the displayed score toward the IntVariable's value, one point per m_timeBetweenPoints
 * seconds, and blinks the label outline on every change. Pause and Resume act on both tweens
 * together.
 */
using DG.Tweening;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class PlayerScoreUI : MonoBehaviour
    {
        /// <summary>
        /// Seconds per point. At 0.01, a gain of 250 points counts up over 2.5 s.
        /// </summary>
        public float m_timeBetweenPoints = 0.01f;

        public Color m_labelOutlineTweenColor;

        [SerializeField] private IntVariable m_currentScore;
        [SerializeField] private Outline m_labelOutline;

        private int m_scoreTarget;
        private int m_currentScoreTweened;
        private Text m_score;
        private Tween m_labelOutlineTween;
        private Tween m_scoreTween;
        private Color m_labelOutlineOriginalColor;

        private void Start()
        {
            m_score = GetComponent<Text>();
            m_labelOutlineOriginalColor = m_labelOutline.effectColor;
        }

        public void ChangeScore()
        {
            m_scoreTarget = m_currentScore.Value;
            // Counting starts from the number currently displayed, so a change during a count
            // carries on from what is shown. The text must parse as an int.
            m_currentScoreTweened = int.Parse(m_score.text);

            // Example: the display shows 100 and the target is 350, so the duration is 250 * 0.01
            // = 2.5 s.
            float n = (m_scoreTarget - m_currentScoreTweened) * m_timeBetweenPoints;

            m_scoreTween.Kill();
            m_scoreTween = DOTween.To(() => m_currentScoreTweened, x => m_currentScoreTweened = x, m_scoreTarget, n);
            m_scoreTween.onUpdate = () => { m_score.text = m_currentScoreTweened.ToString(); };

            AnimateLabelOutline();
        }

        public void Pause()
        {
            m_labelOutlineTween.Pause();
            m_scoreTween.Pause();
        }

        public void Resume()
        {
            m_labelOutlineTween.Play();
            m_scoreTween.Play();
        }

        private void AnimateLabelOutline()
        {
            m_labelOutlineTween.Kill();
            // The colour is reset first, so a blink restarted mid-way always begins from the
            // original outline colour.
            m_labelOutline.effectColor = m_labelOutlineOriginalColor;

            // Six yoyo loops of 0.1 s give three out-and-back blinks over 0.6 s, ending on the
            // original colour.
            m_labelOutlineTween = m_labelOutline.DOColor(m_labelOutlineTweenColor, 0.1f).SetLoops(6, LoopType.Yoyo);
        }
    }
}
