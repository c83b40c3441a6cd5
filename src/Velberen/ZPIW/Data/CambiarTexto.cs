/*
 * A cutscene step carrying a name, a text and a blocking flag read from raw data.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class CambiarTexto : CutSceneTrack
    {
        public string m_nombre;
        public string m_texto;
        public bool m_bloqueante;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
            m_texto = data.m_texto;
            // Blocking is the default, and only the exact strings "false" or "0" clear it.
            m_bloqueante = true;
            if (data.m_bloqueante == "false" || data.m_bloqueante == "0")
                m_bloqueante = false;
        }
    }
}
