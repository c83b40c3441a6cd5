/*
 * A Timeline clip whose playables run FadeWidgetBehaviour, built from m_template, so the colours
 * and target name are set on the clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Velberen.ZPIW.Data
{
    public class FadeWidgetClip : PlayableAsset, ITimelineClipAsset
    {
        public FadeWidgetBehaviour m_template = new FadeWidgetBehaviour();
        public ClipCaps clipCaps { get; private set; }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<FadeWidgetBehaviour>.Create(graph, m_template);
        }
    }
}
