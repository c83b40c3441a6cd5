/*
 * A Timeline behaviour that, on its first play, finds the "CinematicaFade" object and tweens its
 * Image alpha with DOTween over the clip's duration. White and black start from a transparent
 * colour and fade in, while restaurar fades the current colour out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class FadeBehaviour : ObjectAffectorBaseBehaviour
    {
        public Fade.TipoDeFadeCutScene m_type;

        // Note: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (!m_started)
            {
                // Set before the lookup, so a missing object is warned about once and never
                // searched again by this instance.
                m_started = true;
                Initialize("CinematicaFade");

                if (AffectedObject == null)
                {
                    Debug.LogWarning("CinematicaFade no encontrado");
                    return;
                }

                m_image = AffectedObject.GetComponent<Image>();

                if (m_type == Fade.TipoDeFadeCutScene.blanco)
                {
                    // Starts from transparent white so the fade always runs from alpha 0 to 1.
                    m_image.color = new Color(1, 1, 1, 0);
                    m_image.DOFade(1, (float)playable.GetDuration());
                }

                else if (m_type == Fade.TipoDeFadeCutScene.negro)
                {
                    m_image.color = new Color(0, 0, 0, 0);
                    m_image.DOFade(1, (float)playable.GetDuration());
                }

                else
                {
                    // Keeps the current colour and only drives its alpha to 0.
                    m_image.DOFade(0, (float)playable.GetDuration());
                }
            }
        }

        private Image m_image;
        private bool m_started;
    }
}
