/*
 * A cutscene step choosing a fade kind and a duration. The same kind enum is read by FadeBehaviour
 * on the Timeline side.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Fade : CutSceneTrack
    {
        public enum TipoDeFadeCutScene { restaurar, negro, blanco };
        public TipoDeFadeCutScene m_tipo;
        public float m_duracion;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            // Only "restaurar" and "blanco" are matched. "negro", any other text and null all give
            // negro.
            switch (data.m_tipo)
            {
                case "restaurar":
                    m_tipo = TipoDeFadeCutScene.restaurar;
                    break;
                case "blanco":
                    m_tipo = TipoDeFadeCutScene.blanco;
                    break;
                default:
                    m_tipo = TipoDeFadeCutScene.negro;
                    break;


            }
            // A missing or unparsable duration becomes 0.
            float.TryParse(data.m_duracion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_duracion);
        }
    }
}
