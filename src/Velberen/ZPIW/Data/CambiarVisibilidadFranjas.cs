/*
 * Event action that has CinematicAlpha show or hide the cinematic bars over a transition time, and
 * reports zero duration. SetData reads the time from the raw m_franjasTiempoDeTransicion text.
 */
using System;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.UI;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/CambiarVisibilidadFranjas")]
    public class CambiarVisibilidadFranjas : EventAction
    {
        public bool m_mostrar;
        public float m_tiempoDeTransicion;
        public override float DoAction()
        {
            CinematicAlpha.Instance.MakeBarTransitionByEvent(m_mostrar, m_tiempoDeTransicion);
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            // Only the exact text "true" shows the bars; anything else hides them.
            m_mostrar = data.m_mostrar == "true";
            m_tiempoDeTransicion = MathUtils.ParseTextFloat(data.m_franjasTiempoDeTransicion);
        }
    }
}
