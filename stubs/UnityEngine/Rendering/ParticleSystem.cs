// Stand-in for UnityEngine.ParticleSystem with its main module (engine, plain): keeps its settings
// and whether it is playing (from Play until Stop; on enable if it plays on awake); emits nothing.
namespace UnityEngine
{
    /// <summary>What Stop does with live particles.</summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    /// <summary>A particle effect's settings and play state.</summary>
    public class ParticleSystem : Component
    {
        /// <summary>A constant or a range between two constants.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>The main settings; a view on the system, so setting a copy's members changes it.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool loop
            {
                get { return m_system.m_loop; }
                set { m_system.m_loop = value; }
            }

            public float duration
            {
                get { return m_system.m_duration; }
                // The stub takes a new duration at any time, while Unity refuses the change with
                // an error while the system is playing.
                set { m_system.m_duration = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return m_system.m_startDelay; }
                set { m_system.m_startDelay = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_system.m_startLifetime; }
                set { m_system.m_startLifetime = value; }
            }
        }

        private bool m_loop = true;
        private float m_duration = 5f;
        private bool m_playOnAwake = true;
        private MinMaxCurve m_startDelay;
        private MinMaxCurve m_startLifetime = 5f;
        private bool m_playing;
        private bool m_paused;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public float emissionRate { get; set; } = 10f;
        public float time { get; set; }

        public bool isPlaying
        {
            get { return m_playing && !m_paused; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = true;
                ps.m_paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_paused = ps.m_playing;
            }
        }

        /// <summary>
        /// stopBehavior is ignored, so both behaviours only clear the play state and reset time; in
        /// Unity, StopEmitting lets live particles finish.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = false;
                ps.m_paused = false;
                ps.time = 0f;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        internal override void StandInEnabled()
        {
            base.StandInEnabled();
            if (m_playOnAwake)
            {
                Play(false);
            }
        }

        internal override void StandInDisabled()
        {
            base.StandInDisabled();
            Stop(false);
        }
    }
}
