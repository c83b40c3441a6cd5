/*
 * A cutscene step that reads nothing beyond the shared m_delta.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class OcultarTodo : CutSceneTrack
    {
        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
        }
    }
}
