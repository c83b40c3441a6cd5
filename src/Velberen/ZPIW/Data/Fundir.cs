/*
 * A cutscene step with a target name, start and end colours, and a duration read from raw data.
 * Colours are "r g b a" strings; start defaults to white and end to black when absent.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Fundir : CutSceneTrack
    {
        public string m_nombre;
        public Color m_inicio;
        public Color m_final;
        public float m_duracion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            m_inicio = Color.white;
            if (data.m_inicio != null)
            {
                // Needs four values separated by single spaces, or indexing throws. For example,
                // "1 0 0 0.5" gives half-transparent red. A double space makes an empty part,
                // which parses to 0 and shifts the later values one slot.
                float.TryParse(data.m_inicio.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inicio.r);
                float.TryParse(data.m_inicio.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inicio.g);
                float.TryParse(data.m_inicio.Split(' ')[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inicio.b);
                float.TryParse(data.m_inicio.Split(' ')[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inicio.a);
            }
            m_final = Color.black;
            if (data.m_final != null)
            {
                // Same format as the start colour. Values are not clamped, so "2 0 0 1" keeps r at
                // 2.
                float.TryParse(data.m_final.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.r);
                float.TryParse(data.m_final.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.g);
                float.TryParse(data.m_final.Split(' ')[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.b);
                float.TryParse(data.m_final.Split(' ')[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.a);
            }
            // A missing or unparsable duration becomes 0.
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
