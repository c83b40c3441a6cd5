/*
 * Hides a named cutscene object once, when its Timeline clip first plays. HideClip wraps the
 * template in a ScriptPlayable for the track. The base class resolves the name to an object, and
 * nothing reactivates the object when the clip ends.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;

	[System.Serializable]
	public class HideBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        private bool m_started;

		public HideBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            // Because of this guard, a repeated OnBehaviourPlay on the same instance does not hide
            // the object again if something showed it in between.
            if (!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("Hide: No existe en escena el objeto " + m_name);

                    return;
                }

                AffectedObject.SetActive(false);
            }
		}
	}

    public class HideClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public HideBehaviour m_template = new HideBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<HideBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.45f, 0.64f, 0.8f)]
    [TrackClipType(typeof(HideClip))]
    public class HideObjectAffectorTrack : TrackAsset { }
}
