// Stand-in for DOTween's static entry (DG.Tweening.DOTween): creates tweens and sequences and advances
// every free-standing tween on the engine's frame loop (EngineLoop.AfterUpdate).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Creates, runs and kills tweens.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static readonly List<Tween> s_work = new List<Tween>();
        private static bool s_hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make(null, getter, setter, endValue, duration, Lerp);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make(null, getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * (double)p));

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills the free-standing tweens whose target is the given object.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            if (targetOrId == null)
            {
                return killed;
            }
            foreach (Tween t in s_tweens.ToArray())
            {
                // Only the target is compared here. DOTween's Kill also matches a tween whose id
                // equals the argument.
                if (t.m_active && t.m_parent == null && Equals(t.m_target, targetOrId))
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_hooked)
            {
                s_hooked = true;
                EngineLoop.AfterUpdate -= Update;
                EngineLoop.AfterUpdate += Update;
                EngineLoop.Resetting -= Clear;
                EngineLoop.Resetting += Clear;
            }
            s_tweens.Add(tween);
            return tween;
        }

        /// <summary>A tweener that reads its start from getter when it starts and writes lerp(start, end, p).</summary>
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener { m_target = target, m_duration = duration };
            t.m_startup = () => start = getter();
            t.m_render = p => setter(lerp(start, endValue, p));
            return Add(t);
        }

        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;

        private static void Update()
        {
            s_work.Clear();
            s_work.AddRange(s_tweens);
            foreach (Tween t in s_work)
            {
                if (!t.m_active || t.m_parent != null)
                {
                    continue;
                }
                if (t.TargetDead)
                {
                    t.Die(false);
                }
                else if (t.m_playing)
                {
                    // The step is scaled only by this tween's own timeScale. Real DOTween also
                    // multiplies every tween's step by the global DOTween.timeScale, which this
                    // stub lacks.
                    float dt = t.m_independent ? Time.unscaledDeltaTime : Time.deltaTime;
                    t.Advance(t.m_time + dt * t.timeScale);
                }
            }
            s_tweens.RemoveAll(t => !t.m_active || t.m_parent != null);
        }

        private static void Clear()
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                t.Die(false);
            }
            s_tweens.Clear();
            s_hooked = false;
            EngineLoop.AfterUpdate -= Update;
            EngineLoop.Resetting -= Clear;
        }
    }

    /// <summary>The easing formulas (Penner's curves).</summary>
    internal static class EaseMath
    {
        private const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InBack: return InBack(t);
                case Ease.OutBack: return 1f - InBack(1f - t);
                // Both halves use the plain 1.70158 overshoot. DOTween's InOutBack first scales
                // the overshoot by 1.525, so its swing past the ends is larger.
                case Ease.InOutBack: return t < 0.5f ? InBack(2f * t) / 2f : 1f - InBack(2f - 2f * t) / 2f;
                case Ease.OutElastic:
                    return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.OutBounce: return OutBounce(t);
                // Any ease not listed above, such as InQuad or InExpo, plays linearly here, unlike
                // DOTween, which gives each ease its own curve.
                default: return t;
            }
        }

        private static float Out(float t, int n) => 1f - (float)Math.Pow(1f - t, n);

        private static float InOut(float t, int n)
            => t < 0.5f ? (float)Math.Pow(2f * t, n) / 2f : 1f - (float)Math.Pow(2f - 2f * t, n) / 2f;

        private static float InBack(float t) => t * t * ((Back + 1f) * t - Back);

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
