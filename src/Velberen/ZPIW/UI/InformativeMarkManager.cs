/*
 * Passes arrow and crosshair informative mark requests on to the two mark components assigned in
 * the Inspector, with every argument unchanged.
 */
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class InformativeMarkManager : MonoBehaviour
    {
        public CrosshairInformativeMark m_crosshairInformativeMark;
        public ArrowInformativeMark m_arrowInformativeMark;

        private CrosshairInformativeMark m_currentCrosshairInformativeMark;
        private ArrowInformativeMark m_currentArrowInformativeMark;
        
        private void Start()
        {

        }
        
        /// <summary>
        /// Nothing is returned despite the name. The one assigned arrow mark is shown with the
        /// given offset, followed transform, delay, duration and wait flag.
        /// </summary>
        public void GetArrowInformativeMark(Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration, bool waitToObjectInactive = false)
        {
            m_arrowInformativeMark.ShowArrowInformativeMark(offsetPosition, entityToFollow, timeToAppear, duration, waitToObjectInactive);
        }
        
        /// <summary>
        /// Same as the arrow request, with an added rotation speed, sent to the single crosshair
        /// mark.
        /// </summary>
        public void GetCrosshairInformativeMark(Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration, float rotationSpeed, bool waitToObjectInactive = false)
        {
            m_crosshairInformativeMark.ShowCrosshairInformativeMark(offsetPosition, entityToFollow, timeToAppear, duration, rotationSpeed, waitToObjectInactive);
        }
    }
}
