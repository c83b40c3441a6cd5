// Stand-in for UnityEngine's coroutine yield instructions and AsyncOperation (engine core).
using System;

namespace UnityEngine
{
    /// <summary>Base of the things a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Func<bool> m_done;

        internal Coroutine(Func<bool> done)
        {
            m_done = done;
        }

        internal bool IsDone
        {
            get { return m_done(); }
        }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits for the next fixed step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>An operation that finishes over frames (scene and bundle loads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_completed;

        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove { m_completed -= value; }
        }

        internal float StandInProgress
        {
            set { progress = value; }
        }

        internal void StandInFinish()
        {
            progress = 1f;
            isDone = true;
            m_completed?.Invoke(this);
        }
    }

    /// <summary>Priority of background loads; kept, no effect.</summary>
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
