/*
 * Event action that changes the time scale of all UpdateManager layers, passing the transition
 * time and true. SetData parses both values from text with MathUtils.ParseTextFloat.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/VelocidadReproduccion")]
    public class VelocidadReproduccion : EventAction
    {

        public float m_escalaDeTiempo;
        public float m_tiempoTransicion;



        public override float DoAction()
        {

            Debug.Log("Evento: Velocidad Reproduccion; escala de tiempo " + m_escalaDeTiempo + " de duracion " + m_tiempoTransicion);
            // The scale and transition time go through unchanged: 0.5 and 1 are passed as (0.5, 1,
            // true).
            UpdateManager.Instance.SetAllLayersTimeScale(m_escalaDeTiempo, m_tiempoTransicion, true);
            // Returns 0 for every input.
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_escalaDeTiempo = MathUtils.ParseTextFloat(data.m_escalaDeTiempo);
            m_tiempoTransicion = MathUtils.ParseTextFloat(data.m_tiempoTransicion);
        }



    }
}
