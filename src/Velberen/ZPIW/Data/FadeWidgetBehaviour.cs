/*
 * A Timeline behaviour that, on its first play, finds the object named m_name and tints it from
 * m_initial to m_final with DOTween over the clip's duration. It tints either through the
 * materials of the object's own non-sprite renderer, or through every SpriteRenderer in the object
 * and its children. Colours from before the tint are recorded per material or per sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class FadeWidgetBehaviour : ObjectAffectorBaseBehaviour
    {
        public Color m_initial = Color.black;
        public Color m_final = Color.white;
        public string m_name;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (!m_started)
            {
                // Set before the lookup, so a missing object is warned about once per instance and
                // not searched again.
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("FadeWidget: No existe en escena el objeto " + m_name);
                    return;
                }

                // A non-sprite Renderer on the object itself takes priority; sprites are used
                // only when it has none.
                m_renderer = AffectedObject.GetComponent<Renderer>();
                if(m_renderer != null && !(m_renderer is SpriteRenderer))
                {
                    // Original colours are stored here; only this renderer's own material
                    // instances are changed.
                    m_defaultColors = new System.Collections.Generic.List<Color>();
                    Material[] materials = m_renderer.materials;
                    for(int i = 0; i < materials.Length; i++)
                    {
                        m_defaultColors.Add(materials[i].color);
                        materials[i].color = m_initial;
                        // For example, a 2 s clip with the default colours snaps each material to
                        // black and fades it to white over 2 s.
                        materials[i].DOColor(m_final,(float)playable.GetDuration());
                    }
                }
                else
                {
                    // Includes a SpriteRenderer on the object itself as well as on active
                    // children. For example, one on the root and two on children give three
                    // tweens.
                    m_spriteRenderers = AffectedObject.GetComponentsInChildren<SpriteRenderer>();
                    // When no sprites are found, nothing is tinted and no warning is logged.
                    if (m_spriteRenderers.Length > 0)
                    {
                        m_defaultColorsRenderers = new Color[m_spriteRenderers.Length];
                        for(int i = 0; i < m_spriteRenderers.Length; i++)
                        {
                            // Each original colour is stored at the same index as its sprite.
                            m_defaultColorsRenderers[i] = m_spriteRenderers[i].color;
                            m_spriteRenderers[i].color = m_initial;
                            m_spriteRenderers[i].DOColor(m_final, (float)playable.GetDuration());
                        }
                    }
                }
            }
        }
        private System.Collections.Generic.List<Color> m_defaultColors;
        private Color[] m_defaultColorsRenderers;
        private Renderer m_renderer;
        private SpriteRenderer[] m_spriteRenderers;
        private bool m_started;
    }
}
