using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Class for handling the Flamethrower trail position according to bone transform
    /// </summary>
    public class FlamethrowerTrail : MonoBehaviour
    {
        /// <summary>
        /// Transform reference that it must follow
        /// </summary>
        [HideInInspector]
        public Transform m_transformToFollow = null;

        /// <summary>
        /// Unity's method. On each frame
        /// </summary>
        private void Update()
        {
            if (m_transformToFollow != null)
            {
                // Position and rotation are copied each frame with no parenting, so the trail
                // follows the bone without inheriting its scale. When there is no target, it stays
                // where it was last placed.
                transform.position = m_transformToFollow.position;

                transform.rotation = m_transformToFollow.rotation;
            }
        }
    }
}
