/*
 * A cutscene step carrying only a target object name besides m_delta.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class Mostrar : CutSceneTrack
    {
        public string m_nombre;

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
            m_nombre = data.m_nombre;
        }
    }
}
