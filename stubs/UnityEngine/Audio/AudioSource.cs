// Stand-in for UnityEngine.AudioSource (engine, plain): plays nothing, but "plays" for its clip's
// length on the simulated clock (unscaled, times pitch), loops if set, and one-shots overlap.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>Falloff curves of a source.</summary>
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    /// <summary>Which custom curve SetCustomCurve sets.</summary>
    public enum AudioSourceCurveType
    {
        CustomRolloff,
        SpatialBlend,
        ReverbZoneMix,
        Spread
    }

    /// <summary>A sound source component with simulated playback time.</summary>
    public class AudioSource : Behaviour
    {
        private static readonly StandInTickList<AudioSource> s_playing = new StandInTickList<AudioSource>(s => s.Advance());

        private Dictionary<AudioSourceCurveType, AnimationCurve> m_curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        private List<float> m_oneShots = new List<float>();
        private bool m_playing;
        private bool m_paused;
        private float m_time;
        private float m_delay;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>True while the clip or a one-shot is sounding (not while paused or waiting out a delay).</summary>
        public bool isPlaying
        {
            get { return !m_paused && ((m_playing && m_delay <= 0f) || m_oneShots.Count > 0); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (!CanPlay() || clip == null)
            {
                return;
            }
            m_playing = true;
            m_paused = false;
            m_time = 0f;
            m_delay = delay;
            s_playing.Add(this);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (!CanPlay() || oneShot == null)
            {
                return;
            }
            // volumeScale is ignored here, unlike Unity, which scales the one-shot's loudness by
            // it; only the clip's length is kept, so the source counts as playing until that much
            // pitched, unscaled time has passed.
            m_oneShots.Add(oneShot.length);
            s_playing.Add(this);
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            m_delay = 0f;
            m_oneShots.Clear();
            s_playing.Remove(this);
        }

        public void Pause()
        {
            m_paused = true;
        }

        public void UnPause()
        {
            m_paused = false;
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
            // The curve is only stored and never read, so it changes nothing here, unlike Unity,
            // which applies it to the source's falloff, spatial blend, reverb zone mix or spread.
            m_curves[type] = curve;
        }

        private bool CanPlay()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        private void Advance()
        {
            if (this == null)
            {
                s_playing.Remove(this);
                return;
            }
            if (m_paused)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = m_oneShots.Count - 1; i >= 0; i--)
            {
                m_oneShots[i] -= dt;
                if (m_oneShots[i] <= 0f)
                {
                    m_oneShots.RemoveAt(i);
                }
            }
            if (m_playing)
            {
                if (m_delay > 0f)
                {
                    m_delay -= Time.unscaledDeltaTime;
                    dt = m_delay < 0f ? -m_delay * Mathf.Abs(pitch) : 0f;
                }
                m_time += dt;
                float length = clip != null ? clip.length : 0f;
                if (m_time >= length)
                {
                    if (loop && length > 0f)
                    {
                        m_time %= length;
                    }
                    else
                    {
                        m_playing = false;
                        m_time = 0f;
                    }
                }
            }
            if (!m_playing && m_oneShots.Count == 0)
            {
                s_playing.Remove(this);
            }
        }

        internal override void StandInEnabled()
        {
            base.StandInEnabled();
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        internal override void StandInDisabled()
        {
            base.StandInDisabled();
            Stop();
        }

        internal override void StandInDestroyed()
        {
            base.StandInDestroyed();
            s_playing.Remove(this);
        }

        internal override void StandInCloned()
        {
            base.StandInCloned();
            m_curves = new Dictionary<AudioSourceCurveType, AnimationCurve>(m_curves);
            m_oneShots = new List<float>();
            m_playing = false;
        }
    }
}
