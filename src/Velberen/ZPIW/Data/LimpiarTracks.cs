/*
 * A cutscene step with no data beyond the shared m_delta.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class LimpiarTracks : CutSceneTrack
    {
        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
        }
    }
}
