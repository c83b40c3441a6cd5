/*
 * A cutscene step that keeps only its delta and a file name from raw data.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class CargaUI : CutSceneTrack
    {
        public string m_fichero;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_fichero = data.m_fichero;
        }
    }
}
