/*
 * While enabled, makes the object pulse by looping its X and Z scale between the scale it had when
 * enabled and that scale times m_widthMax or m_heightMax. Each axis picks its own random duration,
 * between 75% and 100% of m_maxDuration, and Z waits m_interval before starting. Disabling stops
 * the tweens and restores the stored scale.
 */
using UnityEngine;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{
    public class EnanosCreditos : MonoBehaviour
    {
        public float m_heightMax;
        public float m_widthMax;
        public float m_maxDuration;
        public float m_interval;

        private Vector3 m_baseScale;

        private void OnEnable()
        {
            m_baseScale = transform.localScale;
            var t = Random.Range(m_maxDuration * 0.75f, m_maxDuration);
            transform.DOScaleX(transform.localScale.x * m_widthMax, t).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            t = Random.Range(m_maxDuration * 0.75f, m_maxDuration);
            transform.DOScaleZ(transform.localScale.z * m_heightMax, t).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetDelay(m_interval);

        }

        private void OnDisable()
        {
            transform.DOKill();
            transform.localScale = m_baseScale;
        }
    }
}
