/*
 * A black Timeline track that accepts only FadeClip clips.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Velberen.ZPIW.Data
{
    [TrackColor(0.0f, 0.0f, 0.0f)]
    [TrackClipType(typeof(FadeClip))]
    public class FadeTrack : TrackAsset
    {
    }
}
