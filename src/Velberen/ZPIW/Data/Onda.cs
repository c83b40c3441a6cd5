/*
 * A cutscene step with a target name plus frequency, amplitude, offset and duration, each parsed
 * as an invariant-culture number.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Onda : CutSceneTrack
    {
        public string m_nombre;
        public float m_frecuencia;
        public float m_amplitud;
        public float m_offset;
        public float m_duracion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            // Each missing or failing value becomes 0 on its own. For example, a missing amplitude
            // gives 0 while the rest keep their parsed values.
            float.TryParse(data.m_frecuencia, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_frecuencia);
            float.TryParse(data.m_amplitud, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_amplitud);
            float.TryParse(data.m_offset, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_offset);
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
