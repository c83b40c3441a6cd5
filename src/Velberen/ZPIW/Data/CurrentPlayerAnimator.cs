/*
 * An asset whose only content is an Animator reference.
 */
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/CurrentPlayerAnimator")]
    public class CurrentPlayerAnimator : ScriptableObject
    {
        public Animator m_animator;
    }
}
