/*
 * A black Timeline track that accepts only FadeWidgetClip clips.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace Velberen.ZPIW.Data
{
    [TrackColor(0.0f, 0.0f, 0.0f)]
    [TrackClipType(typeof(FadeWidgetClip))]
    public class FadeWidgetObjectAffectorTrack : TrackAsset
    {
    }
}
