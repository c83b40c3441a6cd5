/*
 * Event action that returns play to normal: it sets the time-scale layers "Enem" and "Proj" back
 * to 1, then leaves cinematic event mode through EventManager, and reports zero duration.
 */
using System;
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class CambiarAModoJugable : EventAction
    {
        public float m_franjasTiempoDeTransicion;

        public override float DoAction()
        {
            // The time scales are restored before the cinematic mode is stopped.
            UpdateManager.Instance.SetLayerTimeScale("Enem", 1);
            UpdateManager.Instance.SetLayerTimeScale("Proj", 1);

            EventManager.Instance.StopCinematicEventMode();
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_franjasTiempoDeTransicion = MathUtils.ParseTextFloat(data.m_franjasTiempoDeTransicion);
        }
    }
}
