/*
 * A cutscene step with a target name, a frequency, a duration and a flag for showing the target
 * when it ends.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Parpadear : CutSceneTrack
    {
        public string m_nombre;
        public float m_frecuencia;
        public float m_duracion;
        public bool m_mostrarAlAcabar = false;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            float.TryParse(data.m_frecuencia, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_frecuencia);
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
            // Only the exact strings "true" or "1" set the flag; otherwise it keeps its false
            // default.
            if (data.m_mostrarAlAcabar == "true" || data.m_mostrarAlAcabar == "1")
                m_mostrarAlAcabar = true;
        }
    }
}
