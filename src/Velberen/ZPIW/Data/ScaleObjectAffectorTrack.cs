/*
 * Grows or shrinks a named cutscene object uniformly with an accelerating rate for a set time,
 * then resets its scale. On first play the behaviour caches the transform and starts a linear
 * DOTween tween as a clock. Each tween update passes the elapsed step to UpdateImpl, which
 * integrates velocity and then scale. The tween's completion sets the scale back to one. ScaleClip
 * wraps the template for the track.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class ScaleBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_acceleration;
        public float m_velocity;
        public float m_duration;
        private Transform m_transform;
        private bool m_started;

		public ScaleBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if(!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("Scale: No existe en escena el objeto " + m_name);

                    return;
                }

                m_transform = AffectedObject.transform;

                float currentTime = 0.0f;
                float previousTime = 0.0f;

                Tween animation = DOTween.To(() => currentTime, x => currentTime = x, m_duration, m_duration).SetEase(Ease.Linear);
                animation.onUpdate = () =>
                {
                    UpdateImpl(currentTime - previousTime);

                    previousTime = currentTime;
                };
                animation.onComplete = () =>
                {
                    OnComplete();
                };
            }
		}

        private void UpdateImpl(float deltaTime)
        {
            if (m_transform == null)
            {
                return;
            }

            // Example: velocity 0.5, acceleration 1 and a 0.1 s step give a velocity of 0.6 and
            // add 0.06 to each scale axis. A negative velocity shrinks the object.
            m_velocity += m_acceleration * deltaTime;
            // The velocity is scaled by deltaTime, so the growth does not depend on the frame rate.
            m_transform.localScale += Vector3.one * m_velocity * deltaTime;
        }

        /// <summary>
        /// The scale is reset to exactly one on every axis, not to whatever scale the object had
        /// before the clip.
        /// </summary>
        private void OnComplete()
        {
            if (m_transform != null)
            {
                m_transform.localScale = Vector3.one;
            }
        }
	}

    public class ScaleClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public ScaleBehaviour m_template = new ScaleBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<ScaleBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(1.0f, 0.0f, 0.5f)]
    [TrackClipType(typeof(ScaleClip))]
    public class ScaleObjectAffectorTrack : TrackAsset { }
}
