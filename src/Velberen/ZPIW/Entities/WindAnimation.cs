/*
 * Sways an object by tweening three Euler angles independently and copying them into its local
 * rotation every frame. On enable each angle starts at its minimum. Each axis with a positive
 * duration gets an endless tween to its maximum and back, with an optional random start delay; an
 * axis with zero or negative duration stays at its minimum. Update writes the angles unless the
 * shared pause flag is true, and disabling kills the tweens.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class WindAnimation : MonoBehaviour
    {
        #region PUBLIC VARIABLES

        public BoolVariable m_isPaused;
        public BoolReference m_randomStartDelay;
        public FloatReference m_maxDelay;

        [FoldoutGroup("Wind Axis")]
        public FloatReference m_xAxisMaxDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_xAxisMinDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_xAxisDuration;

        [FoldoutGroup("Wind Axis")]
        public FloatReference m_yAxisMaxDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_yAxisMinDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_yAxisDuration;

        [FoldoutGroup("Wind Axis")]
        public FloatReference m_zAxisMaxDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_zAxisMinDegrees;
        [FoldoutGroup("Wind Axis")]
        public FloatReference m_zAxisDuration;

        #endregion

        #region PRIVATE VARIABLES

        Tween m_xTween;
        Tween m_yTween;
        Tween m_zTween;
        Vector3 m_rotationTarget;

        float m_xValue = 0;
        float m_yValue = 0;
        float m_zValue = 0;

        #endregion

        #region INITIALIZERS
        /// <summary>
        /// Because OnDisable kills the old tweens, each re-enable starts new ones from the minimum
        /// angles.
        /// </summary>
        private void OnEnable()
        {
            InitializeWindSequence();
        }

        private void OnDisable()
        {
            m_xTween?.Kill();
            m_yTween?.Kill();
            m_zTween?.Kill();
        }
        #endregion

        private void Update()
        {
            // The pause flag only stops this write; it does not pause the tweens, which keep
            // changing the stored angles.
            if (!m_isPaused.Value)
            {
                transform.localRotation = Quaternion.Euler(m_xValue, m_yValue, m_zValue);
            }
        }

        void InitializeWindSequence()
        {
            m_xValue = m_xAxisMinDegrees.Value;
            m_yValue = m_yAxisMinDegrees.Value;
            m_zValue = m_zAxisMinDegrees.Value;

            if (m_xAxisDuration.Value > 0)
            {
                // The getter and setter lambdas let the tween drive m_xValue directly. For
                // example, min 0, max 10 and duration 2 move the angle from 0 to 10 over 2 seconds
                // and back over 2 seconds, forever.
                m_xTween = DOTween.To(() => m_xValue, x => m_xValue = x, m_xAxisMaxDegrees.Value, m_xAxisDuration.Value).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                if (m_randomStartDelay.Value)
                {
                    // Each axis draws its own delay from 0 up to m_maxDelay, so the axes on one
                    // object start out of step.
                    m_xTween.SetDelay(Random.Range(0, m_maxDelay.Value));
                }
            }

            if (m_yAxisDuration.Value > 0)
            {
                m_yTween = DOTween.To(() => m_yValue, x => m_yValue = x, m_yAxisMaxDegrees.Value, m_yAxisDuration.Value).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                if (m_randomStartDelay.Value)
                {
                    m_yTween.SetDelay(Random.Range(0, m_maxDelay.Value));
                }
            }

            if (m_zAxisDuration.Value > 0)
            {
                m_zTween = DOTween.To(() => m_zValue, x => m_zValue = x, m_zAxisMaxDegrees.Value, m_zAxisDuration.Value).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                if (m_randomStartDelay.Value)
                {
                    m_zTween.SetDelay(Random.Range(0, m_maxDelay.Value));
                }
            }
        }
    }
}
