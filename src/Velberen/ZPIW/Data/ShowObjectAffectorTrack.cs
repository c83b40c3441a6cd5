/*
 * Activates a named cutscene object once, when its Timeline clip first plays. ShowClip wraps the
 * template in a ScriptPlayable for the track. Nothing deactivates the object when the clip ends.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;

	[System.Serializable]
	public class ShowBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        private bool m_started;

		public ShowBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            // Because of the guard, a repeated OnBehaviourPlay on the same instance, such as after
            // a pause and resume, does not reactivate an object that was hidden in between.
            if(!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("Show: No existe en escena el objeto " + m_name);

                    return;
                }

                AffectedObject.SetActive(true);
            }
		}
	}

    public class ShowClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public ShowBehaviour m_template = new ShowBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<ShowBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.45f, 0.64f, 0.8f)]
    [TrackClipType(typeof(ShowClip))]
    public class ShowObjectAffectorTrack : TrackAsset { }
}
