/*
 * A cutscene step with a target name, minimum and maximum 2D bounds, a frequency, a duration and
 * an integer seed, all read from raw data.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class MovimientoRuido : CutSceneTrack
    {
        public string m_nombre;
        public Vector2 m_minimo;
        public Vector2 m_maximo;
        public float m_frecuencia;
        public float m_duracion;
        public int m_semilla;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;

            // The vectors are not reset first, so a missing string keeps the current value, which
            // is zero on a fresh instance.
            if (data.m_minimo != null)
            {
                // Expects "x y" with a single space; for example, "-0.5 0.5" gives (-0.5, 0.5).
                float.TryParse(data.m_minimo.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_minimo.x);
                float.TryParse(data.m_minimo.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_minimo.y);
            }
            if (data.m_maximo != null)
            {
                float.TryParse(data.m_maximo.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_maximo.x);
                float.TryParse(data.m_maximo.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_maximo.y);
            }
            float.TryParse(data.m_frecuencia, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_frecuencia);
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
            // Parsed with current-culture integer rules: "12" gives 12, while "1.5" fails and
            // gives 0.
            int.TryParse(data.m_semilla, out m_semilla);
        }
    }
}
