/*
 * A cutscene step reading only the shared m_delta.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public class PararModoSkip : CutSceneTrack
    {

        public override void SetData(CutSceneTrackRawData data)
        {
            base.SetData(data);
        }
    }
}
