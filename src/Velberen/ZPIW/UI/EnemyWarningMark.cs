using Velberen.Plugins.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// GetComponentInChildren also searches this object itself, so m_enemyMarkArrow can end up
    /// being the same Image as m_enemyMark.
    /// </summary>
    [RequireComponent(typeof(Image))]
    /// <summary>
    /// The script of the enemy mark and its animations
    /// </summary>
    public class EnemyWarningMark : MonoBehaviour
    {
        #region Properties
        /// <summary>
        /// Whether (true) the mark is visible or (false) not
        /// </summary>
        [HideInInspector]
        public bool m_isVisible;
        #endregion

        #region Public Values
        /// <summary>
        /// Value that determines whether debug messages will be shown or not
        /// </summary>
        public bool m_debug;
        /// <summary>
        /// The duration of the mark on the screen
        /// </summary>
        public FloatReference m_visibleTime;

        /// <summary>
        /// The duration of the transition animation of the mark
        /// </summary>
        public FloatReference m_transitionDuration;

        /// <summary>
        /// The amount of time that the mark will wait before appear
        /// </summary>
        public FloatReference m_timeToWaitToShow;
        #endregion

        #region Private values
        /// <summary>
        /// The image of the enemy mark
        /// </summary>
        private Image m_enemyMark;

        /// <summary>
        /// The image of the mark arrow
        /// </summary>
        private Image m_enemyMarkArrow;

        /// <summary>
        /// The sequence of tweens for the enemy mark
        /// </summary>
        private Sequence m_markSequence;
        #endregion

        #region Public methods
        /// <summary>
        /// This method will intialize the components of the enemy mark
        /// </summary>
        public void InitializeEnemyMark()
        {
            // This must be called before ShowMark, Pause or Resume, because they all use
            // m_markSequence.
            m_enemyMark = GetComponent<Image>();
            m_enemyMarkArrow = GetComponentInChildren<Image>();

            // Prepare the mark components
            Vector3 markScale = transform.localScale;
            // Zero-length fades set alpha to 0 immediately, so the mark starts invisible before
            // the sequence is built.
            m_enemyMark.DOFade(0, 0);
            m_enemyMarkArrow.DOFade(0, 0);
            transform.localScale = Vector3.zero;

            // Build the mark sequence
            m_markSequence = DOTween.Sequence();

            // Fade in
            m_markSequence.Prepend(
                transform.DOScale(markScale, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );
            // The joins run in parallel with the prepended scale, so the fade-in lasts
            // m_transitionDuration in total.
            m_markSequence.Join(
                m_enemyMark.DOFade(1, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );
            m_markSequence.Join(
                m_enemyMarkArrow.DOFade(1, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );

            // Fade out
            m_markSequence.Insert(m_transitionDuration.Value + m_visibleTime.Value, 
                transform.DOScale(Vector3.zero, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );
            // These joins start together with the scale-out inserted at transition + visible time.
            // For example, 0.5 + 2 means the fade-out runs from 2.5 s to 3 s.
            m_markSequence.Join(
                m_enemyMark.DOFade(0, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );
            m_markSequence.Join(
                m_enemyMarkArrow.DOFade(0, m_transitionDuration.Value).SetEase(Ease.InOutBack)
                );

            // When this sequence ends...
            m_markSequence.OnComplete(StopMark);

            // Avoid the reset wh the rewind
            m_markSequence.SetAutoKill(false);

            // Rewind the sequence so it doesn't start on the middle of it
            m_markSequence.Rewind();

            // This deactivates the mark so it will be the last thing we do
            gameObject.SetActive(false);

            // Deactivating the object does not pause DOTween, and the rewound sequence stays
            // stopped until Restart is called.
            if(m_debug)
            {
                Debug.Log($"Inicializada marca {name}");
            }
        }

        /// <summary>
        /// This method will show the mark on the screen by activating the game object and playing the sequence of animations
        /// </summary>
        public void ShowMark()
        {
            // First activate
            gameObject.SetActive(true);

            // Indicate that it is shown so it can be paused and also resumed later
            m_isVisible = true;

            // Start the sequence
            m_markSequence.Restart();
        }

        /// <summary>
        /// This method will pause the sequence
        /// </summary>
        public void Pause()
        {
            // m_isVisible keeps Resume from replaying a sequence that already finished and stopped
            // itself.
            if(m_isVisible)
            {
                m_markSequence.Pause();
            }
        }

        /// <summary>
        /// This method will resume a paused sequence
        /// </summary>
        public void Resume()
        {
            if(m_isVisible)
            {
                m_markSequence.Play();
            }
        }

        /// <summary>
        /// This method will stop the mark from the sequence so the sequence can be rewinded without the stop
        /// </summary>
        private void StopMark()
        {
            // Indicate that the mark isn't visible to avoid the resume when it shouldn't be resumed
            m_isVisible = false;

            // The pause is the exact same thing as the stop
            m_markSequence.Pause();
        }
        #endregion
    }
}
