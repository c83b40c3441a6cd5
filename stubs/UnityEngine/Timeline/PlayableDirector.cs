// Stand-in for UnityEngine.Playables.PlayableDirector (engine): plays a TimelineAsset on the simulated
// clock. Play builds one mixer per unmuted output track and one playable per clip; each frame
// (EngineLoop.AfterUpdate) a clip whose span holds the time gets OnBehaviourPlay once, then
// PrepareFrame/ProcessFrame with the track's binding, and OnBehaviourPause when it is left. With wrap
// mode None the end stops the director and fires stopped.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    /// <summary>Plays a playable asset (a TimelineAsset) on the frame loop.</summary>
    public class PlayableDirector : Behaviour
    {
        private static readonly StandInTickList<PlayableDirector> s_ticking = new StandInTickList<PlayableDirector>(d => d.Tick());

        private Run m_run;
        private bool m_woken;
        private bool m_awakePlayPending;
        private double m_resumeFrom = double.NaN;

        public PlayableAsset playableAsset { get; set; }
        public bool playOnAwake { get; set; } = true;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public double initialTime { get; set; }
        public double time { get; set; }
        public PlayState state { get; private set; }

        public double duration
        {
            get { return playableAsset != null ? playableAsset.duration : 0.0; }
        }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public void Play(PlayableAsset asset)
        {
            if (asset != playableAsset)
            {
                Stop();
                playableAsset = asset;
            }
            Play();
        }

        /// <summary>Starts from initialTime, or resumes a paused play.</summary>
        public void Play()
        {
            m_awakePlayPending = false;
            if (m_run != null)
            {
                Resume();
                return;
            }
            TimelineAsset timeline = playableAsset as TimelineAsset;
            // A playable asset that is not a TimelineAsset plays nothing in this stub, unlike
            // Unity, which builds a graph from any PlayableAsset through its CreatePlayable.
            if (timeline == null)
            {
                return;
            }
            m_run = new Run(this, timeline);
            time = initialTime;
            state = PlayState.Playing;
            Run run = m_run;
            foreach (PlayableNode node in run.m_graph.m_nodes)
            {
                node.m_behaviour?.OnGraphStart(new Playable(node));
            }
            foreach (TrackRun track in run.m_tracks)
            {
                track.m_mixer.m_node.m_behaviour?.OnBehaviourPlay(track.m_mixer, Frame(0f, 1f));
            }
            if (m_run == run)
            {
                played?.Invoke(this);
                Evaluate(time - 1e-6, 0f);
            }
        }

        /// <summary>Stops advancing; playing clips get OnBehaviourPause.</summary>
        public void Pause()
        {
            if (m_run == null || state != PlayState.Playing)
            {
                return;
            }
            state = PlayState.Paused;
            PauseAll(m_run);
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (m_run == null || state == PlayState.Playing)
            {
                return;
            }
            state = PlayState.Playing;
            played?.Invoke(this);
            double from = double.IsNaN(m_resumeFrom) ? time : m_resumeFrom;
            m_resumeFrom = double.NaN;
            Evaluate(from, 0f);
        }

        /// <summary>Ends the play: pauses the clips, OnGraphStop, and fires stopped.</summary>
        public void Stop()
        {
            if (m_run == null)
            {
                return;
            }
            TearDown();
            stopped?.Invoke(this);
        }

        internal override void StandInEnabled()
        {
            if (!m_woken)
            {
                m_woken = true;
                m_awakePlayPending = playOnAwake;
            }
            s_ticking.Add(this);
        }

        internal override void StandInDisabled()
        {
            s_ticking.Remove(this);
        }

        internal override void StandInDestroyed()
        {
            if (m_run != null)
            {
                TearDown();
            }
        }

        internal override void StandInCloned()
        {
            m_run = null;
            m_woken = false;
            m_awakePlayPending = false;
            state = PlayState.Paused;
            played = null;
            paused = null;
            stopped = null;
        }

        private void TearDown()
        {
            Run run = m_run;
            m_run = null;
            m_resumeFrom = double.NaN;
            state = PlayState.Paused;
            time = initialTime;
            PauseAll(run);
            foreach (PlayableNode node in run.m_graph.m_nodes)
            {
                node.m_behaviour?.OnGraphStop(new Playable(node));
            }
            foreach (PlayableNode node in run.m_graph.m_nodes)
            {
                node.m_behaviour?.OnPlayableDestroy(new Playable(node));
            }
        }

        private static FrameData Frame(float deltaTime, float weight)
        {
            return new FrameData { deltaTime = deltaTime, weight = weight, effectivePlayState = PlayState.Playing };
        }

        private static void PauseAll(Run run)
        {
            foreach (TrackRun track in run.m_tracks)
            {
                foreach (ClipRun clip in track.m_clips)
                {
                    if (clip.m_playing)
                    {
                        clip.m_playing = false;
                        clip.m_playable.m_node.m_behaviour?.OnBehaviourPause(clip.m_playable, Frame(0f, 0f));
                    }
                }
            }
        }

        /// <summary>The director's own frame step: a pending play-on-awake starts, a playing one advances.</summary>
        private void Tick()
        {
            if (m_awakePlayPending)
            {
                Play();
                return;
            }
            if (m_run == null || state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual)
            {
                return;
            }
            // DSPClock mode advances here by the unscaled frame delta, unlike Unity, which follows
            // the audio DSP clock.
            float dt = timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            double previous = time;
            double next = time + dt;
            double end = duration;
            if (next >= end)
            {
                if (extrapolationMode == DirectorWrapMode.None)
                {
                    time = end;
                    Run run = m_run;
                    Evaluate(previous, dt);
                    if (m_run == run && state == PlayState.Playing)
                    {
                        Stop();
                    }
                    return;
                }
                if (extrapolationMode == DirectorWrapMode.Loop && end > 0.0)
                {
                    next %= end;
                    previous = next - 1e-6;
                    foreach (TrackRun track in m_run.m_tracks)
                    {
                        track.m_clips.ForEach(c => c.m_everPlayed = false);
                    }
                }
                else
                {
                    next = end;
                }
            }
            time = next;
            Evaluate(previous, dt);
        }

        /// <summary>
        /// Plays the frame at time: a clip is on while start &lt;= time &lt; end; a clip passed whole since
        /// previous plays and pauses in this frame. If a behaviour pauses the director the frame ends there
        /// and Resume plays the rest; if one stops it the frame ends.
        /// </summary>
        private void Evaluate(double previous, float dt)
        {
            if (!Continue(previous, dt) && m_run != null)
            {
                m_resumeFrom = previous;
            }
        }

        private bool Continue(double previous, float dt)
        {
            Run run = m_run;
            double now = time;
            foreach (TrackRun track in run.m_tracks)
            {
                // The game binds no track: every frame's player data is null.
                object binding = null;
                Playable mixer = track.m_mixer;
                mixer.m_node.m_time = now;
                for (int i = 0; i < track.m_clips.Count; i++)
                {
                    TimelineClip clip = track.m_clips[i].m_clip;
                    bool inside = clip.start <= now && now < clip.end;
                    // Mixer weights are only 1 or 0, so overlapping clips each get full weight
                    // with no blending between them, unlike Unity, which blends overlapping clips
                    // by their ease curves.
                    mixer.m_node.m_weights[i] = inside ? 1f : 0f;
                }
                mixer.m_node.m_behaviour?.PrepareFrame(mixer, Frame(dt, 1f));
                foreach (ClipRun clipRun in track.m_clips)
                {
                    TimelineClip clip = clipRun.m_clip;
                    Playable playable = clipRun.m_playable;
                    PlayableBehaviour behaviour = playable.m_node.m_behaviour;
                    bool inside = clip.start <= now && now < clip.end;
                    bool passed = !clipRun.m_everPlayed && previous < clip.start && clip.end <= now;
                    playable.m_node.m_time = Math.Max(0.0, Math.Min(now - clip.start, clip.duration));
                    if ((inside || passed) && !clipRun.m_playing)
                    {
                        clipRun.m_playing = true;
                        clipRun.m_everPlayed = true;
                        behaviour?.OnBehaviourPlay(playable, Frame(dt, 1f));
                    }
                    if (m_run != run || state != PlayState.Playing)
                    {
                        return false;
                    }
                    if (clipRun.m_playing)
                    {
                        behaviour?.PrepareFrame(playable, Frame(dt, 1f));
                        behaviour?.ProcessFrame(playable, Frame(dt, 1f), binding);
                    }
                    if (clipRun.m_playing && !inside)
                    {
                        clipRun.m_playing = false;
                        behaviour?.OnBehaviourPause(playable, Frame(dt, 0f));
                    }
                    if (m_run != run || state != PlayState.Playing)
                    {
                        return false;
                    }
                }
                mixer.m_node.m_behaviour?.ProcessFrame(mixer, Frame(dt, 1f), binding);
                if (m_run != run || state != PlayState.Playing)
                {
                    return false;
                }
            }
            return true;
        }

        private sealed class ClipRun
        {
            public TimelineClip m_clip;
            public Playable m_playable;
            public bool m_playing;
            public bool m_everPlayed;
        }

        private sealed class TrackRun
        {
            public TrackAsset m_track;
            public Playable m_mixer;
            public readonly List<ClipRun> m_clips = new List<ClipRun>();
        }

        /// <summary>The graph built by Play: per unmuted output track a mixer whose inputs are its clips.</summary>
        private sealed class Run
        {
            public readonly PlayableGraph m_graph = PlayableGraph.StandInCreate();
            public readonly List<TrackRun> m_tracks = new List<TrackRun>();

            public Run(PlayableDirector director, TimelineAsset timeline)
            {
                foreach (TrackAsset track in timeline.GetOutputTracks())
                {
                    if (track.IsMutedInTree())
                    {
                        continue;
                    }
                    TrackRun trackRun = new TrackRun { m_track = track };
                    foreach (TimelineClip clip in track.GetClips())
                    {
                        if (clip.asset is PlayableAsset asset)
                        {
                            Playable playable = asset.CreatePlayable(m_graph, director.gameObject);
                            playable.SetDuration(clip.duration);
                            trackRun.m_clips.Add(new ClipRun { m_clip = clip, m_playable = playable });
                        }
                    }
                    trackRun.m_mixer = track.CreateTrackMixer(m_graph, director.gameObject, trackRun.m_clips.Count);
                    PlayableNode mixer = trackRun.m_mixer.m_node;
                    mixer.m_inputs.Clear();
                    mixer.m_weights.Clear();
                    foreach (ClipRun clipRun in trackRun.m_clips)
                    {
                        mixer.m_inputs.Add(clipRun.m_playable);
                        mixer.m_weights.Add(0f);
                    }
                    m_tracks.Add(trackRun);
                }
            }
        }
    }
}
