/*
 * Cut scene track that adds a name, a frequency and a duration to the base track data, parsing
 * both numbers from text.
 */
using System.Globalization;
using UnityEngine;

using Velberen.ZPIW.Utils;


namespace Velberen.ZPIW.Data
{
    public class Voltear : CutSceneTrack
    {
        public string m_nombre;
        public float m_frecuencia;
        public float m_duracion;

        /// <summary>
        /// Runs the base setup first. TryParse leaves the value at 0 when the text cannot be
        /// parsed. With the invariant culture and AllowThousands, "1,250.5" reads as 1250.5.
        /// </summary>
        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);

            m_nombre = data.m_nombre;
            float.TryParse((data.m_frecuencia), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_frecuencia);
            float.TryParse((data.m_duracion), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
