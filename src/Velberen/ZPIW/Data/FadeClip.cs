/*
 * A Timeline clip whose playables run FadeBehaviour, built from m_template, so the fade kind is
 * set on the clip itself.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Velberen.ZPIW.Data
{
    public class FadeClip : PlayableAsset, ITimelineClipAsset
    {
        public FadeBehaviour m_template = new FadeBehaviour();
        public ClipCaps clipCaps { get; private set; }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<FadeBehaviour>.Create(graph, m_template);
        }
    }
}
