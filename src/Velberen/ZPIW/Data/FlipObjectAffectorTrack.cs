/*
 * Makes a named cutscene object flip back and forth by mirroring its rotation about z at a fixed
 * interval for a set time. FlipClip wraps its template in a ScriptPlayable for the track. On first
 * play the behaviour caches the object's transform, then starts a linear DOTween tween whose
 * per-update time steps feed a countdown in UpdateImpl. No completion handler is set, so the
 * object keeps whatever orientation the last flip left.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class FlipBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_duration;
        public float m_frequency;
        private Transform m_transform;
        private float m_currentTimeToFlip;
        private float m_newX;
        private float m_newY;
        private bool m_started;

		public FlipBehaviour()
		{
            m_currentTimeToFlip = m_frequency;
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if (!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("Flip: No existe en escena el objeto " + m_name);

                    // Returning here means the tween never starts, so a missing object costs only
                    // the warning.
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
            }
		}

        private void UpdateImpl(float deltaTime)
        {
            if (m_transform == null)
            {
                return;
            }

            // The countdown is checked before it is decremented. A flip therefore lands on the
            // update after the countdown has reached zero or below, and any overshoot is discarded
            // by the reset.
            if (m_currentTimeToFlip <= 0.0f)
            {
                // Negating the Euler z angle mirrors the rotation. A z of 30 becomes -30, which
                // reads back as 330; the next flip turns 330 into -330, which is 30 again.
                m_transform.localRotation = Quaternion.Euler(m_transform.localRotation.eulerAngles.x, m_transform.localRotation.eulerAngles.y, -1 * m_transform.localRotation.eulerAngles.z);

                m_currentTimeToFlip = m_frequency;
            }

            m_currentTimeToFlip -= deltaTime;
        }
	}

    public class FlipClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public FlipBehaviour m_template = new FlipBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<FlipBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.3f,0.8f,0.3f)]
    [TrackClipType(typeof(FlipClip))]
    public class FlipObjectAffectorTrack : TrackAsset { }
}
