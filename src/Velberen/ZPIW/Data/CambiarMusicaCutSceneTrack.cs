/*
 * A cutscene step that takes a music file name, a loop flag and an interpolation time from raw
 * data.
 */
using System.Globalization;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    public class CambiarMusicaCutSceneTrack : CutSceneTrack
    {
        public string m_fichero;
        public bool m_loop = false;
        public float m_tiempoInterpolacion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_fichero = data.m_fichero;
            // Only the exact strings "true" or "1" turn looping on. Anything else, including
            // "True", leaves the field as it was.
            if (data.m_loop == "true" || data.m_loop == "1")
                m_loop = true;
            float.TryParse(data.m_tiempoInterpolacion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_tiempoInterpolacion);
        }
    }
}
