/*
 * Keeps a shadow sprite flat on the ground under a moving enemy and fades it in or out by depth.
 * InitializeEnemyShadow sets the size, height and distance limit and starts the sprite
 * transparent. LateUpdate then follows the reference transform, or the parent when none is given.
 * Unless SetVisibility has locked it, LateUpdate also fades the sprite whenever its z crosses
 * m_shadowMaxDistance.
 */
using UnityEngine;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{
    public class EnemyShadow : MonoBehaviour
    {
        [HideInInspector]
        public Transform m_referenceTransform;

        [HideInInspector]
        public float m_shadowHeight = 0.015f;

        private SpriteRenderer m_sprite;

        private bool m_isVisible;

        private bool m_canChangeVisibility;

        private float m_shadowMaxDistance = 20;

        private float m_changingVisibilityDuration = 0.5f;

        private Tween m_currentFadeTween;

        /// <summary>
        /// m_canChangeVisibility stays false until this call, so LateUpdate does no fading before
        /// it. Starting at alpha 0 with m_isVisible false means the first LateUpdate below the
        /// distance limit fades the sprite in.
        /// </summary>
        public void InitializeEnemyShadow(float height, float scale, float maxDistance, Transform referenceTransform = null)
        {
            m_shadowHeight = height;
            m_shadowMaxDistance = maxDistance;
            transform.localScale = new Vector3(scale, scale, 1);
            m_referenceTransform = referenceTransform;
            m_sprite = GetComponent<SpriteRenderer>();
            m_sprite.color = new Color(255, 255, 255, 0);
            m_canChangeVisibility = true;
            m_isVisible = false;
        }

        private void LateUpdate()
        {
            // A fixed world rotation and height keep the sprite flat on the ground whatever the
            // enemy's pose; only x and z follow.
            transform.rotation = Quaternion.Euler(-90, 0, 0);
            if(m_referenceTransform != null)
            {
                transform.position = new Vector3(m_referenceTransform.position.x, m_shadowHeight, m_referenceTransform.position.z);
            }
            else
            {
                transform.position = new Vector3(transform.parent.position.x,m_shadowHeight, transform.parent.position.z);
            }
            
            if (m_canChangeVisibility)
            {
                CheckVisibleDistance();
            }
        }

        /// <summary>
        /// A z exactly equal to the limit changes nothing.
        /// </summary>
        private void CheckVisibleDistance()
        {
            if (transform.position.z > m_shadowMaxDistance && m_isVisible)
            {
                ChangeVisibility(false, m_changingVisibilityDuration);
            }
            else if (transform.position.z < m_shadowMaxDistance && !m_isVisible)
            {
                ChangeVisibility(true, m_changingVisibilityDuration);
            }
        }

        /// <summary>
        /// Passing canChangeVisibility false holds the chosen state until a later call re-enables
        /// automatic fading.
        /// </summary>
        public void SetVisibility(bool visible,float duration, bool canChangeVisibility = true)
        {
            m_canChangeVisibility = canChangeVisibility;
            ChangeVisibility(visible, duration);
        }

        private void ChangeVisibility(bool visible,float duration)
        {
            float endValue = 0;
            m_isVisible = visible;
            if (visible)
            {
                endValue = 1;
            }
            // Stops a running fade so two tweens don't compete over the alpha.
            if(m_currentFadeTween != null && m_currentFadeTween.IsActive() && m_currentFadeTween.IsPlaying())
            {
                m_currentFadeTween.Kill();
            }
            m_currentFadeTween = m_sprite.DOFade(endValue, duration);
        }
    }
}
