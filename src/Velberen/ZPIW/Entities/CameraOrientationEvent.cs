/*
 * Asset for one camera orientation: position, look-at target, a name that
 * CameraOrientation.CheckEvent matches, a transition time and a wait before the move starts.
 */
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{    
    [System.Serializable]
    [CreateAssetMenu(menuName = "CameraOrientation/Event")]
    public class CameraOrientationEvent : ScriptableObject
    {
        public Vector3Reference m_position;
        public Vector3Reference m_target;
        public string m_name;
        public FloatReference m_tiempoTransicion;
        public FloatReference m_tiempoEspera;
    }
}
