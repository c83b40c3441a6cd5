/*
 * A cutscene step with a target name, a speed, and relative and final 2D positions read from raw
 * data as "x y" strings.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Mover : CutSceneTrack
    {
        public string m_nombre;
        public float m_velocidad;
        public Vector2 m_relativo;
        public Vector2 m_final;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            float.TryParse(data.m_velocidad, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_velocidad);

            // Both vectors start at zero, so an absent string leaves (0, 0).
            m_relativo = new Vector2();
            if (data.m_relativo != null)
            {
                // Needs two values separated by a single space. For example, "2.5 -1" gives (2.5,
                // -1), while a single value makes the [1] index throw.
                float.TryParse(data.m_relativo.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_relativo.x);
                float.TryParse(data.m_relativo.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_relativo.y);
            }

            m_final = new Vector2();
            if (data.m_final != null)
            {
                float.TryParse(data.m_final.Split(' ')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.x);
                float.TryParse(data.m_final.Split(' ')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_final.y);
            }
        }
    }
}
