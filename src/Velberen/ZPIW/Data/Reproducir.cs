/*
 * Event action whose DoAction starts nothing and only returns a time, taken from the parsed
 * duration or time values.
 */
using UnityEngine;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/Reproducir")]
    public class Reproducir : EventAction
    {
        public EventData.TipoDuracion m_tipoDuracion;
        public float m_duracion;
        public float m_tiempo;


        public override float DoAction()
        {
            // A positive m_duracion wins, otherwise m_tiempo is returned: duracion 2 and tiempo 5
            // give 2, while duracion 0 and tiempo 5 give 5.
            if (m_duracion > 0)
            {
                return m_duracion;
            }
            else
            {
                return m_tiempo;
            }
        }


        public void SetData(EventActionRaw data)
        {
            m_tipoDuracion = GetTipoDuracion(data.m_tipoDuracion);
            // Both numbers are parsed from text by MathUtils.ParseTextFloat.
            m_duracion = MathUtils.ParseTextFloat(data.m_duracion);
            m_tiempo = MathUtils.ParseTextFloat(data.m_tiempo);
        }


        /// <summary>
        /// Unknown or null text maps to tiempo, the same as "tiempo" itself.
        /// </summary>
        EventData.TipoDuracion GetTipoDuracion(string data)
        {
            switch (data)
            {
                case "sinEnemigos": return EventData.TipoDuracion.sinEnemigos;
                case "acciones": return EventData.TipoDuracion.acciones;
                case "tiempo": return EventData.TipoDuracion.tiempo;
                default: return EventData.TipoDuracion.tiempo;
            }
        }


    }
}
