/*
 * Shows either the normal or the simplified control icon set, following m_simplifiedControlActive.
 * Update polls the variable every frame and switches only when it differs from the last shown
 * state, then forces both layouts to rebuild so their sizes update at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.UI
{
    public class TestControlIcons : MonoBehaviour
    {
        public BoolVariable m_simplifiedControlActive;

        public GameObject m_normalIcons;
        public GameObject m_simplifiedIcons;

        /// <summary>
        /// Starts false. If the variable is already true, the first Update swaps to the simplified
        /// icons; if it is false, the active states set in the scene are kept.
        /// </summary>
        bool m_showingSimplifiedControl;

        public RectTransform m_normalIconsTransform;
        public RectTransform m_simplifiedIconsTransform;

        private void Start()
        {
            // Both layouts are rebuilt once at start so the icon groups are sized before they are
            // first shown.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_normalIconsTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_simplifiedIconsTransform);
        }

        private void Update()
        {
            if (m_simplifiedControlActive.Value)
            {
                if (!m_showingSimplifiedControl)
                {
                    SetSimplifiedControlIcons(true);
                }
            }
            else
            {
                if (m_showingSimplifiedControl)
                {
                    SetSimplifiedControlIcons(false);
                }
            }
        }

        void SetSimplifiedControlIcons(bool state)
        {
            m_showingSimplifiedControl = state;

            m_normalIcons.SetActive(!state);
            m_simplifiedIcons.SetActive(state);

            LayoutRebuilder.ForceRebuildLayoutImmediate(m_normalIconsTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_simplifiedIconsTransform);
        }
    }
}
