/*
 * Asset holding the ordered list of orientation events; CameraOrientation uses element 0 as its
 * default and searches the list by name.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [CreateAssetMenu(menuName = "CameraOrientation/Holder")]
    public class CameraOrientationEventHolder : ScriptableObject
    {
        [ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 10, ShowPaging = true)]
        public CameraOrientationEvent[] m_cameraOrientationevents;
    }
}
