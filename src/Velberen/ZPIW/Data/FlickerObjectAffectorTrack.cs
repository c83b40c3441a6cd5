/*
 * Blinks a named cutscene object on and off for a set time when a Timeline clip plays. FlickerClip
 * wraps its inspector-edited template in a ScriptPlayable, and the track accepts that clip type.
 * On first play the behaviour finds the object through the base class. It then runs a linear
 * DOTween tween whose per-update time steps drive a countdown that toggles the object's active
 * state. When the tween ends, the object is left shown or hidden according to m_showOnEnd.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class FlickerBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_duration;
        public float m_frequency;
        public bool m_showOnEnd = true;
        private float m_currentTimeToNextFlick;
        private bool m_started;

		public FlickerBehaviour()
		{
            m_currentTimeToNextFlick = m_frequency;
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if (!m_started)
            {
                m_started = true;

                Initialize(m_name);

                // A missing object only logs a warning. The tween still starts, and UpdateImpl and
                // OnComplete do nothing while AffectedObject is null.
                if (AffectedObject == null)
                {
                    Debug.LogWarning("Flicker: No existe en escena el objeto " + m_name);
                }

                // The tween moves currentTime from zero to m_duration over m_duration seconds.
                // Each update passes the gap from previousTime to UpdateImpl as its time step, so
                // flicker timing follows the tween clock, not the Timeline's.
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
            if (AffectedObject == null)
            {
                return;
            }

            // Example: with m_frequency 0.25 and 0.1 s steps, the countdown reads 0.15, then 0.05,
            // then -0.05, toggling on the third step. The negative remainder is dropped when the
            // countdown resets to m_frequency.
            m_currentTimeToNextFlick -= deltaTime;

            if (m_currentTimeToNextFlick <= 0.0f)
            {
                if (AffectedObject.activeInHierarchy)
                {
                    AffectedObject.SetActive(false);
                }
                else
                {
                    AffectedObject.SetActive(true);
                }

                m_currentTimeToNextFlick = m_frequency;
            }
        }

        private void OnComplete()
        {
            if (AffectedObject != null)
            {
                if (m_showOnEnd)
                {
                    AffectedObject.SetActive(true);
                }
                else
                {
                    AffectedObject.SetActive(false);
                }
            }
        }
	}

    public class FlickerClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public FlickerBehaviour m_template = new FlickerBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<FlickerBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(1.0f, 1.0f, 1.0f)]
    [TrackClipType(typeof(FlickerClip))]
    public class FlickerObjectAffectorTrack : TrackAsset { }
}
