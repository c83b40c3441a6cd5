/*
 * Shifts a named cutscene object's local z by a fixed amount once, when its Timeline clip first
 * plays. SetDepthClip wraps the template for the track. The shift is not undone when the clip
 * ends.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class SetDepthBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_depth = 0.5f;
        private Transform m_transform;
        private bool m_started;

		public SetDepthBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if (!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("SetDepth: No existe en escena el objeto " + m_name);

                    return;
                }

                m_transform = AffectedObject.transform;

                // The depth is added to the current z, not assigned. A z of 2 with m_depth 0.5
                // becomes 2.5, and a second SetDepth clip on the same object adds again.
                m_transform.localPosition = new Vector3(m_transform.localPosition.x, m_transform.localPosition.y, m_transform.localPosition.z + m_depth);
            }
		}
	}

    public class SetDepthClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public SetDepthBehaviour m_template = new SetDepthBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<SetDepthBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.0f, 0.0f, 1.0f)]
    [TrackClipType(typeof(SetDepthClip))]
    public class SetDepthObjectAffectorTrack : TrackAsset { }
}
