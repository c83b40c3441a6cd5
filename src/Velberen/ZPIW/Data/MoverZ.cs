/*
 * A cutscene step with a target name and a depth parsed as an invariant-culture number, which is 0
 * when missing or unparsable.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class MoverZ : CutSceneTrack
    {
        public string m_nombre;
        public float m_profundidad;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            float.TryParse(data.m_profundidad, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_profundidad);
        }
    }
}
