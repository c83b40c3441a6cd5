// Stand-in for DOTween's tween settings and controls (DG.Tweening extension methods): fluent setters,
// callbacks, and Play/Pause/Restart/Rewind/Complete/Kill, all safe on a null tween.
namespace DG.Tweening
{
    /// <summary>Fluent tween settings and callbacks.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        /// <summary>Sets the loop count (-1: forever) and type.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops < 0 ? -1 : System.Math.Max(1, loops);
            t.m_loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.m_independent = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.m_autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    /// <summary>Tween controls; a nested tween is controlled only through its sequence.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (Free(t) && !t.m_playing && !t.m_complete)
            {
                t.m_playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Free(t))
            {
                t.m_playing = false;
            }
            return t;
        }

        /// <summary>Goes back to the start (start values set again if it had started) and pauses.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (Free(t))
            {
                t.GoBack(includeDelay ? 0f : t.m_delay);
            }
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (Free(t))
            {
                t.GoBack(includeDelay ? 0f : t.m_delay);
                t.m_playing = true;
            }
        }

        /// <summary>Jumps to the end values and fires OnComplete (not for endless loops).</summary>
        public static void Complete(this Tween t)
        {
            if (Free(t) && t.m_loops >= 0)
            {
                t.Advance(t.FullTime);
            }
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (Free(t))
            {
                if (complete)
                {
                    t.Complete();
                }
                t.Die(true);
            }
        }

        public static bool IsActive(this Tween t) => t != null && t.m_active;

        public static bool IsPlaying(this Tween t) => t != null && t.m_active && t.m_playing;

        /// <summary>Time played, the delay left out; without loops, only the time into the current loop.</summary>
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            float pos = System.Math.Max(0f, t.m_time - t.m_delay);
            int loopsDone = t.Length > 0f ? (int)(pos / t.Length) : 0;
            if (!includeLoops && loopsDone > 0 && (t.m_loops < 0 || loopsDone < t.m_loops))
            {
                pos -= loopsDone * t.Length;
            }
            return pos;
        }

        private static bool Free(Tween t) => t != null && t.m_active && t.m_parent == null;
    }
}
