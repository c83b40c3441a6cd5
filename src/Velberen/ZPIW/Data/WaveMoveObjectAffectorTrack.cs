/*
 * Timeline track, clip and behaviour that bob a named scene object vertically along a sine wave.
 * The motion is driven by a DOTween tween started on first play, not by the playable's per-frame
 * callbacks.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using DG.Tweening;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class WaveMoveBehaviour : ObjectAffectorBaseBehaviour
    {
        public string m_name;
        public float m_duration;
        public float m_frequency;
        public float m_amplitude;
        public float m_offset;

        private Transform m_transform;
        private float m_currentTime;
        private float m_lastY = 0f;
        private bool m_started = false;

        /// <summary>
        /// Guarded by m_started so the tween is created once per behaviour instance. The flag is
        /// set before the null check, so a missing object is not looked up again on later plays.
        /// The tween moves a local time from 0 to m_duration over m_duration seconds in linear
        /// steps. Each update then passes the elapsed difference to UpdateImpl.
        /// </summary>
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (!m_started)
            {
                m_started = true;
                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("WaveMove: No existe en escena el objeto " + m_name);
                    return;
                }

                m_transform = AffectedObject.transform;

                float currentTime = 0f;
                float previousTime = 0f;

                Tweener t = DOTween.To(() => currentTime, (x) => currentTime = x, m_duration, m_duration).SetEase(Ease.Linear);
                t.onUpdate = () =>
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

            // Computes the wave's height from the time before this frame's delta is added. For
            // example, with amplitude 2, frequency 1 and offset 0, the first call gives y = 0, and
            // at time π/2 it gives y = 2.
            float y = Mathf.Sin(m_offset + m_currentTime * m_frequency) * m_amplitude;

            // Aqui recoges el valor en cada frame                        
            m_transform.position -= new Vector3(0f, y - m_lastY, 0f);
            // Only the change in height since the last call is applied, and it is subtracted, so a
            // rising y moves the object down. Because each step is relative, other movement of the
            // object is preserved.
            m_lastY = y;

            m_currentTime += deltaTime;
        }
    }

    public class WaveMoveClip : PlayableAsset, ITimelineClipAsset
    {
        public WaveMoveBehaviour m_template = new WaveMoveBehaviour();

        /// <summary>
        /// Never assigned, so it keeps the default value ClipCaps.None.
        /// </summary>
        public ClipCaps clipCaps { get; private set; }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<WaveMoveBehaviour>.Create(graph, m_template);
            return playable;
        }
    }

    /// <summary>
    /// Track that accepts only WaveMoveClip clips and uses a blue colour in the Timeline editor.
    /// </summary>
    [TrackColor(0.35f, 0.35f, 1.0f)]
    [TrackClipType(typeof(WaveMoveClip))]
    public class WaveMoveObjectAffectorTrack : TrackAsset
    {
    }
}
