// Stand-in for UnityEngine.Timeline (engine package): timeline assets, tracks, clips and their
// attributes; the PlayableDirector plays them.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>What a clip asset supports; kept, no effect.</summary>
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = 31,
    }

    /// <summary>A clip asset that says what it supports.</summary>
    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    /// <summary>The editor colour of a track; kept, no effect.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    /// <summary>The clip asset type a track's CreateDefaultClip makes.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }

    /// <summary>A span of a track played by its asset's playable.</summary>
    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public Object asset { get; set; }
        public string displayName { get; set; }

        public double end
        {
            get { return start + duration; }
        }
    }

    /// <summary>A timeline: root tracks, each holding clips or child tracks.</summary>
    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> m_rootTracks = new List<TrackAsset>();

        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = name;
            track.m_timeline = this;
            track.MoveTo(parent);
            return track;
        }

        public IEnumerable<TrackAsset> GetRootTracks()
        {
            return m_rootTracks.ToArray();
        }

        /// <summary>Every track that plays clips (not groups), in order, children included.</summary>
        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            List<TrackAsset> result = new List<TrackAsset>();
            foreach (TrackAsset track in m_rootTracks)
            {
                track.CollectOutputs(result);
            }
            return result;
        }

        /// <summary>The end of the last clip.</summary>
        public override double duration
        {
            get
            {
                double end = 0.0;
                foreach (TrackAsset track in GetOutputTracks())
                {
                    foreach (TimelineClip clip in track.GetClips())
                    {
                        end = Math.Max(end, clip.end);
                    }
                }
                return end;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Create(graph);
        }

        internal List<TrackAsset> RootList
        {
            get { return m_rootTracks; }
        }
    }

    /// <summary>A track: clips of the types its TrackClipType attributes name, or child tracks.</summary>
    public abstract class TrackAsset : PlayableAsset
    {
        // A clip asset without a finite duration of its own gets this length.
        private const double k_defaultClipDuration = 5.0;

        internal TimelineAsset m_timeline;
        private readonly List<TimelineClip> m_clips = new List<TimelineClip>();
        private readonly List<TrackAsset> m_children = new List<TrackAsset>();

        public bool muted { get; set; }

        /// <summary>The group track holding this one, or the timeline for a root track.</summary>
        public PlayableAsset parent { get; private set; }

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_clips.ToArray();
        }

        public IEnumerable<TrackAsset> GetChildTracks()
        {
            return m_children.ToArray();
        }

        /// <summary>A clip of the track's first clip type, placed after the last clip.</summary>
        public TimelineClip CreateDefaultClip()
        {
            TrackClipTypeAttribute[] types = (TrackClipTypeAttribute[])GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true);
            if (types.Length == 0)
            {
                Debug.LogWarning("Cannot create a default clip for type " + GetType().Name);
                return null;
            }
            PlayableAsset asset = (PlayableAsset)ScriptableObject.CreateInstance(types[0].inspectedType);
            double length = asset.duration;
            TimelineClip clip = new TimelineClip
            {
                asset = asset,
                displayName = types[0].inspectedType.Name,
                duration = length > 0.0 && !double.IsInfinity(length) ? length : k_defaultClipDuration,
            };
            foreach (TimelineClip other in m_clips)
            {
                clip.start = Math.Max(clip.start, other.end);
            }
            m_clips.Add(clip);
            return clip;
        }

        /// <summary>Moves the track under the group, or to the root for null.</summary>
        public void SetGroup(GroupTrack group)
        {
            MoveTo(group);
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Create(graph);
        }

        internal void MoveTo(TrackAsset newParent)
        {
            if (parent is TrackAsset oldTrack)
            {
                oldTrack.m_children.Remove(this);
            }
            else
            {
                m_timeline.RootList.Remove(this);
            }
            if (newParent != null)
            {
                newParent.m_children.Add(this);
                parent = newParent;
            }
            else
            {
                m_timeline.RootList.Add(this);
                parent = m_timeline;
            }
        }

        internal void CollectOutputs(List<TrackAsset> result)
        {
            if (!(this is GroupTrack))
            {
                result.Add(this);
            }
            foreach (TrackAsset child in m_children)
            {
                child.CollectOutputs(result);
            }
        }

        internal bool IsMutedInTree()
        {
            return muted || (parent is TrackAsset up && up.IsMutedInTree());
        }
    }

    /// <summary>A track that only groups other tracks.</summary>
    public class GroupTrack : TrackAsset
    {
    }
}
