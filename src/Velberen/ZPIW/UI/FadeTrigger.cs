using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// This component will control the fade and its steps
    /// </summary>
    public class FadeTrigger : MonoBehaviour
    {
        #region Events 
        /// <summary>
        /// The delegate for the OnFinishFade
        /// </summary>
        public delegate void FadeDelegate();

        /// <summary>
        /// The event that will be triggered as the fade final event
        /// </summary>
        public event FadeDelegate OnFinishFade;
        #endregion
        #region Private Values
        /// <summary>
        /// The image that will fade
        /// </summary>
        private Image m_fadeImage;
        #endregion

        #region Public Methods
        /// <summary>
        /// This method starts the fade in or out the image
        /// </summary>
        /// <param name="startColor">The start color of the fade</param>
        /// <param name="targetColor">The final color of the fade</param>
        /// <param name="time">The time that the fade will take to complete</param>
        public void Fade(Color startColor = new Color(), Color targetColor = new Color(), float time = 2)
        {
            // The Image is looked up lazily, so Fade works even if it is called before Start.
            if (m_fadeImage == null)
            {
                m_fadeImage = GetComponent<Image>();
            }

            m_fadeImage.color = startColor;
            // Each call starts a new tween without killing the previous one, so fades that overlap
            // will compete.
            m_fadeImage.DOColor(targetColor, time).onComplete += () =>
            {
                //Si existe algo en el evento del fade del juego el fade ha finalizado por eso llamamos al evento
                if (OnFinishFade != null)
                {
                    OnFinishFade.Invoke();
                    // Subscribers are cleared after one invoke, so each fade notifies only the
                    // listeners registered for it.
                    OnFinishFade = null;
                }
            };
        }
        #endregion
    }
}
