/*
 * Jitters a named cutscene object around its starting position with random offsets for a set time,
 * then optionally puts it back. On first play the behaviour records the original local position
 * and seeds Unity's global random generator. It then starts a linear DOTween tween whose
 * per-update time steps drive a countdown. Each time the countdown expires, UpdateImpl swaps the
 * current offset for a new random one inside m_minimum..m_maximum. The tween's completion restores
 * the original position when m_returnToOrigin is set. NoiseMoveClip wraps the template for the
 * track.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class NoiseMoveBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_duration;
        public Vector2 m_minimum;
        public Vector2 m_maximum;
        public float m_frequency;
        public int m_seed;
        public bool m_returnToOrigin = true;
        private Transform m_transform;
        private Vector3 m_originalPosition;
        private float m_currentTimeToNextNoise;
        private float m_newX;
        private float m_newY;
        private bool m_started;

		public NoiseMoveBehaviour()
		{
            m_currentTimeToNextNoise = m_frequency;
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if(!m_started)
            {
                m_started = true;

                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("NoiseMove: No existe en escena el objeto " + m_name);

                    return;
                }

                m_transform = AffectedObject.transform;
                m_originalPosition = m_transform.localPosition;

                // Seeding makes the jitter sequence repeat the same way on every run. A seed of
                // zero or less falls back to a fixed constant. The seed is shared
                // UnityEngine.Random state, so other code drawing random numbers afterwards
                // continues this seeded sequence.
                if (m_seed > 0)
                {
                    Random.seed = m_seed;
                }
                else
                {
                    Random.seed = 1234567890;
                }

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

            if (m_currentTimeToNextNoise <= 0.0f)
            {
                // The previous offset is removed before the new one is added, so the object stays
                // within the range of its base position instead of drifting. For example,
                // replacing offset (1, -2) with (0.5, 0.3) moves it by (-0.5, 2.3). On the first
                // pass the stored offset is zero.
                m_transform.localPosition -= new Vector3(m_newX, m_newY);

                m_newX = Random.Range(m_minimum.x, m_maximum.x);
                m_newY = Random.Range(m_minimum.y, m_maximum.y);

                m_transform.localPosition += new Vector3(m_newX, m_newY);

                m_currentTimeToNextNoise = m_frequency;
            }

            // The decrement follows the check, so a new offset is chosen on the update after the
            // countdown reaches zero, and any overshoot is lost on reset.
            m_currentTimeToNextNoise -= deltaTime;
        }

        /// <summary>
        /// Without m_returnToOrigin the last random offset stays applied after the tween ends.
        /// </summary>
        private void OnComplete()
        {
            if (m_transform != null)
            {
                if(m_returnToOrigin)
                {
                    m_transform.localPosition = m_originalPosition;
                }
            }
        }
	}

    public class NoiseMoveClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public NoiseMoveBehaviour m_template = new NoiseMoveBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<NoiseMoveBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.6f, 0.5f, 0.7f)]
    [TrackClipType(typeof(NoiseMoveClip))]
    public class NoiseMoveObjectAffectorTrack : TrackAsset { }
}
