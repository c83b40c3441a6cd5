/*
 * Spins a named cutscene object about its local z axis with an accelerating angular velocity for a
 * set time. On first play the behaviour caches the transform and starts a linear DOTween tween
 * whose per-update time steps drive UpdateImpl. No completion handler is set, so the object keeps
 * its final angle and is not reset. RotateClip wraps the template for the track.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class RotateBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        private Transform m_transform;
        public float m_acceleration;
        public float m_angularVelocity;
        public float m_duration;
        private bool m_started;

		public RotateBehaviour()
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
                    Debug.LogWarning("Rotate: No existe en escena el objeto " + m_name);

                    return;
                }

                m_transform = AffectedObject.transform;

                float currentTime = 0.0f;
                float previousTime = 0.0f;

                // The tween only supplies a clock: currentTime runs from zero to m_duration, and
                // each update forwards the elapsed step.
                Tween animation = DOTween.To(() => currentTime, x => currentTime = x, m_duration, m_duration).SetEase(Ease.Linear);
                animation.onUpdate = () =>
                {
                    UpdateImpl(currentTime - previousTime);

                    previousTime = currentTime;
                };
            }
		}

        private void UpdateImpl(float deltaTime)
        {
            if (m_transform == null)
            {
                return;
            }

            // The velocity is raised before it is used, and the change is stored back into the
            // field. Example: 90 deg/s with acceleration 30 and a 0.1 s step gives 93 deg/s, and
            // the object turns 9.3 degrees about its own z.
            m_angularVelocity += m_acceleration * deltaTime;
            m_transform.Rotate(Vector3.forward, m_angularVelocity * deltaTime);
        }
	}

    public class RotateClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public RotateBehaviour m_template = new RotateBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<RotateBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.0f, 1.0f, 1.0f)]
    [TrackClipType(typeof(RotateClip))]
    public class RotateObjectAffectorTrack : TrackAsset { }
}
