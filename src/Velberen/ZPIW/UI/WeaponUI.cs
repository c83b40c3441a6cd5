/*
 * Plays a queue of timed local moves for one weapon icon, one after another. On each move it
 * scales and tints the icon to show whether that move leaves it selected. AddDisplacement fills
 * the queue and Animate starts the first move. Each move's completion calls AnimateNext until the
 * queue runs out, then the queue is cleared and the index reset.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class WeaponUI : MonoBehaviour
    {
        /// <summary>
        /// Queue of moves for the change in progress. It is cleared once the last move completes.
        /// </summary>
        [HideInInspector] public List<ChangeWeaponTweenInfo> m_displacements;
        [HideInInspector] public int m_lastPositionIndex;

        private Tween m_changeWeaponTween;
        private Tween m_selectedScaleTween;
        private Tween m_selectedColorTween;
        private Image m_image;
        /// <summary>
        /// Index of the move now playing. It goes back to 0 when the queue finishes.
        /// </summary>
        private int m_currentDisplacementIndex = 0;
        
        private void Start()
        {
            m_displacements = new List<ChangeWeaponTweenInfo>();
            m_image = GetComponent<Image>();
            
            // InitTween gives m_changeWeaponTween a paused, zero-length value, so the field is set
            // before any change happens.
            InitTween();
        }
        
        public void AddDisplacement(Vector3 position, float time, bool selected, Ease ease = Ease.Linear)
        {
            ChangeWeaponTweenInfo _newChangeWeaponTweenInfo = new ChangeWeaponTweenInfo(position, time, selected, ease);
            m_displacements.Add(_newChangeWeaponTweenInfo);
        }

        public void Animate()
        {
            if (m_displacements.Count > 0)
            {
                // Starts the queued move at index 0. An empty queue does nothing.
                m_changeWeaponTween = transform.DOLocalMove(m_displacements[0].m_position, m_displacements[0].m_time)
                    .SetEase(m_displacements[0].m_ease);
                m_changeWeaponTween.onComplete = AnimateNext;
                AnimateSelectedState();
            }
        }

        public void AnimateSelectedState()
        {
            m_selectedScaleTween.Kill();
            m_selectedColorTween.Kill();
            // A selected move scales the icon to 1.5 and tints it white; any other move gives
            // scale 1 and gray, both over 0.3 s. The earlier tweens are killed first so they do
            // not stack.
            if (m_displacements[m_currentDisplacementIndex].m_isSelected)
            {
                m_selectedScaleTween = transform.DOScale(1.5f, 0.3f);
                m_selectedColorTween = m_image.DOColor(Color.white, 0.3f);
            }
            else
            {
                m_selectedScaleTween = transform.DOScale(1f, 0.3f);
                m_selectedColorTween = m_image.DOColor(Color.gray, 0.3f);
            }
        }
        
        private void AnimateNext()
        {
            m_currentDisplacementIndex++;
            // After the last move the queue is cleared, so the next weapon change starts a fresh
            // list.
            if (m_currentDisplacementIndex >= m_displacements.Count)
            {
                m_displacements.Clear();
                m_currentDisplacementIndex = 0;
                return;
            }

            m_changeWeaponTween = transform.DOLocalMove(m_displacements[m_currentDisplacementIndex].m_position, m_displacements[m_currentDisplacementIndex].m_time)
                .SetEase(m_displacements[m_currentDisplacementIndex].m_ease);
            m_changeWeaponTween.onComplete = AnimateNext;
            AnimateSelectedState();
        }
        
        private void InitTween()
        {
            // Zero-duration move to the origin, created paused. Nothing shown here plays it.
            m_changeWeaponTween = transform.DOLocalMove(Vector3.zero, 0f).Pause();
            m_changeWeaponTween.onComplete = AnimateNext;
        }

        /// <summary>
        /// One queued move: target local position, duration, ease, and whether the icon is selected
        /// after it.
        /// </summary>
        [System.Serializable]
        public class ChangeWeaponTweenInfo
        {
            public Vector3 m_position;
            public float m_time;
            public Ease m_ease;
            public bool m_isSelected;

            public ChangeWeaponTweenInfo(Vector3 position, float time, bool isSelected, Ease ease)
            {
                m_position = position;
                m_time = time;
                m_isSelected = isSelected;
                m_ease = ease;
            }
        }
    }
}
