/*
 * The cutscene step that an action type of "Sonido" resolves to. It carries a file name, a
 * priority, a loop flag and a duration.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Data
{
    public class SonidoCutSceneTrack : CutSceneTrack
    {
        public string m_fichero;
        public float m_prioridad;
        public bool m_loop = false;
        public float m_duracion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_fichero = data.m_fichero;
            float.TryParse(data.m_prioridad, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_prioridad);
            // Only "true" or "1" enable looping; any other value keeps the false default.
            if (data.m_loop == "true" || data.m_loop == "1")
                m_loop = true;
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
