/*
 * Moves a named cutscene object in a straight line at constant speed to a target when its Timeline
 * clip plays. The behaviour picks the target from either a relative offset or an absolute point.
 * It derives the duration from distance and speed, writes that duration to the playable, and hands
 * the move to a linear DOTween local-move tween. MoveClip wraps the template for the track.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
	using DG.Tweening;

	[System.Serializable]
	public class MoveBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public float m_velocity = 10.0f;
        public Vector2 m_final;
        /// <summary>
        /// If this is set, We just want to move this relative distance
        /// </summary>
        public Vector2 m_relative = new Vector2();
        private Transform m_transform;
        private Vector3 m_targetPosition;
        private bool m_started;

		public MoveBehaviour()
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
                    Debug.LogWarning("Move: No existe en escena el objeto " + m_name);

                    return;
                }

                m_transform = AffectedObject.transform;

                // The x of the absolute target is negated before use, so an m_final of (3, 1) aims
                // at (-3, 1).
                m_final.x *= -1;
                // Any nonzero m_relative takes priority over m_final and is added to the current
                // local x and y. In both cases z is kept from the current position, so the move
                // stays in its plane.
                if (m_relative.magnitude > 0.0f)
                {
                    m_targetPosition = new Vector2(m_transform.localPosition.x, m_transform.localPosition.y) + m_relative;
                }
                else
                {
                    m_targetPosition = m_final;
                }
                m_targetPosition.z = m_transform.localPosition.z;

                // Duration is distance divided by speed. From (2, 3, 5) with m_relative (4, 0) and
                // m_velocity 10, the distance is 4 and the move lasts 0.4 s.
                float auxTime = (Vector3.Distance(m_transform.localPosition, m_targetPosition)) / m_velocity;

                playable.SetDuration(auxTime);

                // Killing with completion first snaps any running tween on this transform to its
                // end, so an earlier move does not fight the new one over the position.
                m_transform.DOKill(true);
                m_transform.DOLocalMove(m_targetPosition, (float)playable.GetDuration(), false).SetEase(Ease.Linear);
            }
		}
	}

    public class MoveClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public MoveBehaviour m_template = new MoveBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<MoveBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(1.0f, 1.0f, 0.0f)]
    [TrackClipType(typeof(MoveClip))]
    public class MoveObjectAffectorTrack : TrackAsset { }
}
