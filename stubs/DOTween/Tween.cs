// Stand-in for DOTween's tween types (DG.Tweening): Tween, Tweener, Sequence, their enums and callbacks,
// timed on the engine's simulated clock with delay, loops and ease.
using System;
using System.Collections.Generic;

namespace DG.Tweening.Core
{
    /// <summary>Reads the value a tween starts from.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes a tween's current value.</summary>
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    /// <summary>A tween callback.</summary>
    public delegate void TweenCallback();

    /// <summary>Easing curves (the ones the game names, plus the default OutQuad).</summary>
    public enum Ease
    {
        /// <summary>
        /// Only a few of DOTween's Ease values exist in this stub; DOTween also has others, such as
        /// InQuad and OutCubic, that cannot be named here.
        /// </summary>
        Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, InCubic, OutQuint, InOutQuint,
        OutExpo, OutCirc, InBack, OutBack, InOutBack, OutElastic, OutBounce
    }

    /// <summary>How a tween loops.</summary>
    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>Which update a tween runs in (both run after the scripts' Update here).</summary>
    public enum UpdateType { Normal, Late }

    /// <summary>How a rotation tween reaches its end value.</summary>
    public enum RotateMode { Fast, WorldAxisAdd }

    /// <summary>Base of tweens and sequences: a local timeline of delay + duration x loops.</summary>
    public abstract class Tween
    {
        public float timeScale = 1f;
        public TweenCallback onComplete, onUpdate, onKill;

        internal object m_target;
        internal Sequence m_parent;
        internal Ease m_ease = Ease.OutQuad;
        internal LoopType m_loopType;
        internal float m_duration, m_delay, m_time, m_at;
        internal int m_loops = 1;
        internal bool m_active = true, m_playing = true, m_autoKill = true, m_started, m_complete, m_independent;

        internal virtual float Length => Math.Max(0f, m_duration);

        internal float FullTime => m_loops < 0 ? float.PositiveInfinity : m_delay + Length * m_loops;

        internal bool TargetDead => m_target is UnityEngine.Object o && o == null;

        internal virtual void Startup()
        {
        }

        internal abstract void Render(int loop, float frac, bool fire);

        /// <summary>Eased progress of one loop; yoyo loops run backwards, incremental ones add up.</summary>
        internal float Progress(int loop, float frac, bool incremental)
        {
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                return EaseMath.Evaluate(m_ease, 1f - frac);
            }
            float p = EaseMath.Evaluate(m_ease, frac);
            return incremental && m_loopType == LoopType.Incremental ? p + loop : p;
        }

        /// <summary>Moves to local time t (delay included), rendering and, if fire, calling back.</summary>
        internal void SetTime(float t, bool fire)
        {
            if (TargetDead)
            {
                Die(false);
                return;
            }
            float full = FullTime;
            bool before = t < 0f;
            bool back = t < m_time || (before && m_complete);
            t = Math.Clamp(t, 0f, full);
            fire &= !back;
            m_time = t;
            if (back)
            {
                m_complete = false;
            }
            float pos = t - m_delay;
            if (!m_started)
            {
                if (before || pos < 0f || !fire)
                {
                    return;
                }
                m_started = true;
                Startup();
            }
            float len = Length;
            int done, loop;
            float frac;
            if (before || pos < 0f)
            {
                if (!back)
                {
                    return;
                }
                done = loop = 0;
                frac = 0f;
            }
            else if (t >= full)
            {
                done = m_loops;
                loop = done - 1;
                frac = 1f;
            }
            else if (len <= 0f)
            {
                done = loop = 0;
                frac = 1f;
            }
            else
            {
                done = loop = (int)(pos / len);
                frac = pos / len - done;
            }
            Render(loop, frac, fire);
            if (!fire)
            {
                return;
            }
            Call(onUpdate);
            if (t >= full && !m_complete && m_active)
            {
                m_complete = true;
                Call(onComplete);
            }
        }

        /// <summary>Moves a free-standing tween forward; at the end it stops, auto-killed if set. Errors kill it.</summary>
        internal void Advance(float t)
        {
            try
            {
                SetTime(t, true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                Die(false);
            }
            if (m_complete && m_active)
            {
                m_playing = false;
                if (m_autoKill)
                {
                    Die(true);
                }
            }
        }

        internal void GoBack(float t)
        {
            m_playing = false;
            SetTime(t, false);
            m_complete = false;
        }

        internal virtual void Die(bool callKill)
        {
            if (!m_active)
            {
                return;
            }
            m_active = false;
            m_playing = false;
            if (callKill)
            {
                Call(onKill);
            }
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value: captures its start when it starts, then sets eased values.</summary>
    public class Tweener : Tween
    {
        internal Action m_startup;
        internal Action<float> m_render;

        internal override void Startup() => m_startup?.Invoke();

        internal override void Render(int loop, float frac, bool fire) => m_render(Progress(loop, frac, true));
    }

    /// <summary>A timeline of nested tweens and callbacks; nested tweens run only through it.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> m_children = new List<Tween>();
        private float m_end, m_last, m_pos;
        private int m_renderLoop;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal override float Length => m_end;

        public Sequence Append(Tween t) => Insert(m_end, t);

        public Sequence Join(Tween t) => Insert(m_last, t);

        public Sequence Prepend(Tween t)
        {
            if (Adopt(t))
            {
                Shift(t.FullTime);
                t.m_at = m_last = 0f;
                m_children.Insert(0, t);
            }
            return this;
        }

        public Sequence Insert(float at, Tween t)
        {
            if (Adopt(t))
            {
                t.m_at = m_last = at;
                m_children.Add(t);
                m_end = Math.Max(m_end, at + t.FullTime);
            }
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            Shift(interval);
            return this;
        }

        /// <summary>
        /// Unlike DOTween, which ignores additions once a sequence has started, this stub accepts
        /// Append, Join, Insert and Prepend at any time. It silently skips a tween that is null,
        /// already killed, already nested, or the sequence itself.
        /// </summary>
        private bool Adopt(Tween t)
        {
            if (t == null || !t.m_active || t.m_parent != null || t == this)
            {
                return false;
            }
            t.m_parent = this;
            return true;
        }

        private void Shift(float d)
        {
            foreach (Tween c in m_children)
            {
                c.m_at += d;
            }
            m_end += d;
            m_last += d;
        }

        internal override void Render(int loop, float frac, bool fire)
        {
            if (fire && loop > m_renderLoop)
            {
                Move(m_loopType == LoopType.Yoyo && m_renderLoop % 2 == 1 ? 0f : m_end, true);
                if (m_loopType != LoopType.Yoyo)
                {
                    Move(0f, false);
                }
            }
            m_renderLoop = loop;
            Move(Progress(loop, frac, false) * m_end, fire);
        }

        private void Move(float s, bool fire)
        {
            bool back = s < m_pos;
            m_pos = s;
            for (int n = 0; n < m_children.Count && m_active; n++)
            {
                Tween c = m_children[back ? m_children.Count - 1 - n : n];
                if (c.m_active && (c.m_started || s >= c.m_at))
                {
                    c.SetTime(s - c.m_at, fire && !back);
                }
            }
        }

        internal override void Die(bool callKill)
        {
            if (m_active)
            {
                base.Die(callKill);
                foreach (Tween c in m_children)
                {
                    c.Die(callKill);
                }
            }
        }
    }
}
