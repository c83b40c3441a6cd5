/*
 * A cutscene step holding an interpolation time parsed from raw data.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class ApagarMusica : CutSceneTrack
    {
        public float m_tiempoInterpolacion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            // The invariant culture makes "0.5" read as 0.5 in every locale. Text that fails to
            // parse leaves 0.
            float.TryParse(data.m_tiempoInterpolacion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_tiempoInterpolacion);
        }
    }
}
