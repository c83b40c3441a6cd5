using Velberen.Plugins.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// Manager de todas las cinemáticas en in-game.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class CinematicAlpha : MonoBehaviour
    {
        // La instancia del manager para poder llamarla desde otras clases.
        [HideInInspector]
        public static CinematicAlpha Instance;

        // La duración del fade del alpha de las barras de la cinemática, así como las del resto de gameobjects.
        public FloatReference m_fadeDuration;

        // El CanvasGroup de alpha.
        public CanvasGroup m_widescreenCanvasGroup;

        // La imagen negra del fade to black.
        public Image m_fadescreenImage;

        // Otros elementos a desactivar en la cinemática de widescreen.
        public CanvasGroup[] m_otherCanvasGroup;

        // Variable del tween al mostrar la cinemática de widescreen.
        Tween m_fadeIn;

        // Variable del tween al ocultar la cinemática de widescreen.
        Tween m_fadeOut; 

        void Awake()
        {
            // The last instance to wake replaces any earlier one.
            Instance = this;
            this.gameObject.SetActive(true);

            // Both tweens are built once and kept alive so SetBars can restart them; fadeOut is
            // built first and rewound, which leaves alpha at its start value, and the line below
            // sets it to 0 anyway.
            m_fadeOut = m_widescreenCanvasGroup.DOFade(0.0f, m_fadeDuration.Value).SetAutoKill(false).Pause();
            m_fadeIn = m_widescreenCanvasGroup.DOFade(1.0f, m_fadeDuration.Value).SetAutoKill(false).Pause();
            m_fadeOut.Rewind(true);
            m_fadeIn.Rewind(true);

            // El elemento empieza ocultado.
            m_widescreenCanvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// La función con la que activar o desactivar cinemáticas alpha de in-game.
        /// </summary>
        /// <param name="state">El estado de la cinemática, si se activa o no.</param>
        public void SetBars(bool state)
        {
            Debug.Log("Las barras de widescreen se ponen en estado " + state);
            if (state)
            {
                // Restarting one tween does not stop the other, so quick toggles can leave both
                // running on the same CanvasGroup.
                m_fadeIn.Restart(true);
            }
            else
            {
                m_fadeOut.Restart(true);
            }
        }

        /// <summary>
        /// La función para hacer un fade del alpha.
        /// </summary>
        /// <param name="fadeIn">En caso de que sea true, la imagen irá apareciendo, si es false, irá desapareciendo.</param>
        /// <param name="duration">Duración del fade.</param>
        /// <param name="timeToWait">Tiempo en el que espera para lanzar el fade.</param>
        public void FadeScreen(bool fadeIn, float duration, float timeToWait)
        {
            StartCoroutine(FadeScreenCoroutine(fadeIn, duration, timeToWait));
        }

        public void TimeUpFade()
        {
            // Hides the other UI groups at once, with a zero duration, before the delayed black
            // fade.
            MakeUITransitionByEvent(0.0f, 0.0f);
            FadeScreen(true, 2.0f, 4.0f);
        }

        public void LackOfLivesFade()
        {
            MakeUITransitionByEvent(0.0f, 0.0f);
            FadeScreen(true, 2.5f, 0.5f);
        }

        #region public methods

        public void MakeBarTransitionByEvent(bool mostrar, float transicion)
        {
            Debug.Log($"Se está haciendo una transición de barras por evento: {mostrar}, tiempo: {transicion}");

            float alpha = 1;
            float duracion = transicion;

            // Any negative time means the default fade duration; zero means an instant change.
            if (transicion < 0)
            {
                duracion = m_fadeDuration.Value; //duracion por defecto
            }

            if (!mostrar)
            {
                alpha = 0;
            }
            // These tweens are created fresh on each call and do not stop m_fadeIn or m_fadeOut,
            // so mixing this with SetBars can leave two fades fighting over alpha.
            m_widescreenCanvasGroup.DOFade(alpha, duracion);
            MakeUITransitionByEvent(alpha, duracion);
        }

        public void MakeUITransitionByEvent(float alpha, float transicion)
        {
            if (transicion < 0)
            {
                transicion = m_fadeDuration.Value;
            }

            foreach (CanvasGroup cg in m_otherCanvasGroup)
            {
                //Para desactivar el panel entero de UI en cinematicas
                cg.DOFade(alpha, transicion);
            }
        }

        #endregion //public methods

        IEnumerator FadeScreenCoroutine(bool fadeIn, float duration, float timeToWait)
        {
            // Scaled time, so unlike the arrow this wait pauses when timeScale is 0 and does not
            // read the pause flag.
            yield return new WaitForSeconds(timeToWait);
            if (fadeIn)
            {
                m_fadescreenImage.DOFade(1.0f, duration);
            }
            else
            {
                m_fadescreenImage.DOFade(0.0f, duration);
            }
            yield return null;
        }
    }
}
