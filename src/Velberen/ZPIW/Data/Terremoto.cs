/*
 * Event action that shakes the camera in up to two phases through CameraShake and can report their
 * combined length.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/Terremoto")]
    public class Terremoto : EventAction
    {
        public float m_primeraSacudidaFuerza;
        public float m_primeraSacudidaDuracion;
        public float m_segundaSacudidaFuerza;
        public float m_segundaSacudidaDuracion;
        public bool m_utilizarEnReproducirDuracionAcciones;


        public override float DoAction()
        {
            CameraShake.Instance.Shake(m_primeraSacudidaDuracion, m_primeraSacudidaFuerza);
            // A second shake is requested only when its duration is above 0. ShakeAfterTime also
            // receives the first shake's duration.
            if (m_segundaSacudidaDuracion > 0)
            {
                CameraShake.Instance.ShakeAfterTime(m_segundaSacudidaDuracion, m_segundaSacudidaFuerza, m_primeraSacudidaDuracion);
            }

            // With the flag set, the two durations are summed: 0.5 and 1.0 give 1.5, and a skipped
            // second phase of 0 gives just the first.
            if (m_utilizarEnReproducirDuracionAcciones)
            {
                return m_primeraSacudidaDuracion + m_segundaSacudidaDuracion;
            }
            else
            {
                return 0;
            }
        }

        public void SetData(EventActionRaw data)
        {
            // Each value is parsed from text; only the exact lowercase "true" sets the flag.
            m_primeraSacudidaFuerza = MathUtils.ParseTextFloat(data.m_primeraSacudidaFuerza);
            m_primeraSacudidaDuracion = MathUtils.ParseTextFloat(data.m_primeraSacudidaDuracion);
            m_segundaSacudidaFuerza = MathUtils.ParseTextFloat(data.m_segundaSacudidaFuerza);
            m_segundaSacudidaDuracion = MathUtils.ParseTextFloat(data.m_segundaSacudidaDuracion);
            m_utilizarEnReproducirDuracionAcciones = (data.m_utilizarEnReproducirDuracionAcciones == "true");
        }

    }
}
