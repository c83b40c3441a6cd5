/*
 * Deactivates every object registered in the cutscene canvas's CutSceneObjectsContainer, except
 * one, when a Timeline clip plays. HideAllClip wraps the behaviour's template in a ScriptPlayable
 * for the track. The work happens once, on the first OnBehaviourPlay of each behaviour instance,
 * and nothing is restored when the clip ends.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
    using Velberen.ZPIW.Managers;

	public class HideAllBehaviour : PlayableBehaviour
	{
        private bool m_started;

		public HideAllBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            // The guard keeps a later OnBehaviourPlay on the same instance, such as after a pause
            // and resume, from hiding everything again.
            if (!m_started)
            {
                m_started = true;

                GameObject aux = GameObject.FindGameObjectWithTag("CinematicaCanvas");

                if (aux == null)
                {
                    Debug.LogWarning("OcultarTodo: Canvas no encontrado");

                    return;
                }

                CutSceneObjectsContainer container = aux.GetComponent<CutSceneObjectsContainer>();
                for (int t=0;t<container.m_cutSceneObjects.Count;t++)
                {
                    // The name check is exact and case-sensitive. Only an object named exactly
                    // "CinematicaFade" keeps its current state; every other listed object is
                    // deactivated.
                    if (!(container.m_cutSceneObjects[t].name.Equals("CinematicaFade")))
                    {
                        container.m_cutSceneObjects[t].SetActive(false);
                    }
                }
            }
		}
	}

    public class HideAllClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public HideAllBehaviour m_template = new HideAllBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<HideAllBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.81f, 0.5f, 0.25f)]
    [TrackClipType(typeof(HideAllClip))]
    public class HideAllTrack : TrackAsset { }
}
