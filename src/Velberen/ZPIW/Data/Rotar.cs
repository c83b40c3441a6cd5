/*
 * A cutscene step with a target name, acceleration, angular velocity and duration parsed from raw
 * data.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Rotar : CutSceneTrack
    {
        public string m_nombre;
        public float m_aceleracion;
        public float m_velocidadAngular;
        public float m_duracion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            // Invariant-culture parsing; each value that is missing or unparsable becomes 0
            // independently.
            float.TryParse(data.m_aceleracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_aceleracion);
            float.TryParse(data.m_velocidadAngular, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_velocidadAngular);
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
