// Stand-in for UnityEngine.Playables (engine): playables, behaviours, graphs and assets; the
// PlayableDirector drives them on the simulated clock.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>Whether a director or playable is running.</summary>
    public enum PlayState
    {
        Paused,
        Playing,
    }

    /// <summary>What a director does at the end of its asset.</summary>
    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None,
    }

    /// <summary>Which clock advances a director.</summary>
    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual,
    }

    /// <summary>One node of a graph: its behaviour, local time, duration and weighted inputs.</summary>
    internal sealed class PlayableNode
    {
        internal PlayableGraph m_graph;
        internal PlayableBehaviour m_behaviour;
        internal double m_time;
        internal double m_duration = double.PositiveInfinity;
        internal readonly List<Playable> m_inputs = new List<Playable>();
        internal readonly List<float> m_weights = new List<float>();
    }

    /// <summary>The set of playables one director plays.</summary>
    public struct PlayableGraph
    {
        internal List<PlayableNode> m_nodes;

        internal static PlayableGraph StandInCreate()
        {
            PlayableGraph graph;
            graph.m_nodes = new List<PlayableNode>();
            return graph;
        }

        internal Playable AddNode(PlayableBehaviour behaviour, int inputCount)
        {
            PlayableNode node = new PlayableNode { m_graph = this, m_behaviour = behaviour };
            for (int i = 0; i < inputCount; i++)
            {
                node.m_inputs.Add(default(Playable));
                node.m_weights.Add(0f);
            }
            m_nodes.Add(node);
            return new Playable(node);
        }
    }

    /// <summary>A handle on a node of a graph.</summary>
    public struct Playable
    {
        internal PlayableNode m_node;

        internal Playable(PlayableNode node)
        {
            m_node = node;
        }

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return graph.AddNode(null, inputCount);
        }

        public void SetTime(double value) { m_node.m_time = value; }
        public double GetDuration() { return m_node.m_duration; }
        public void SetDuration(double value) { m_node.m_duration = value; }
    }

    /// <summary>A playable whose work is done by a PlayableBehaviour of type T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private Playable m_playable;

        /// <summary>The behaviour is a copy of the template (its fields as set on the clip asset).</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template != null ? (T)template.StandInClone() : new T();
            ScriptPlayable<T> result;
            result.m_playable = graph.AddNode(behaviour, inputCount);
            behaviour.OnPlayableCreate(result.m_playable);
            return result;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return playable.m_playable;
        }
    }

    /// <summary>What a behaviour is told about the frame being played.</summary>
    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
    }

    /// <summary>The game's code run by a playable; the director calls these in time.</summary>
    public abstract class PlayableBehaviour
    {
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

        internal PlayableBehaviour StandInClone()
        {
            return (PlayableBehaviour)MemberwiseClone();
        }
    }

    /// <summary>An asset that makes playables.</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }
    }
}
