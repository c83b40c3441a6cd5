// Stand-in for DOTween's shortcut tweens (DG.Tweening DO* extension methods) on transforms, UI, renderers,
// materials and audio: each tweens the real property of its target from its value when the tween starts.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>DO* shortcut tweens; the component (or asset) is the tween's target.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it. DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, V3);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Axis(t, () => t.position, v => t.position = v, 1, endValue, duration);

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
            => Axis(t, () => t.position, v => t.position = v, 2, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, V3);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
            => Axis(t, () => t.localPosition, v => t.localPosition = v, 2, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, V3);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Axis(t, () => t.localScale, v => t.localScale = v, 0, endValue, duration);

        public static Tweener DOScaleZ(this Transform t, float endValue, float duration)
            => Axis(t, () => t.localScale, v => t.localScale = v, 2, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
            => DOTween.Make(t, () => t.rotation, q => t.rotation = q, endValue, duration, Quaternion.SlerpUnclamped);

        /// <summary>Jumps numJumps times up to jumpPower while moving to endValue.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration,
            bool snapping = false)
            => DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration,
                (a, b, p) => V3(a, b, p) + Vector3.up * (jumpPower * Mathf.Abs(Mathf.Sin(p * Mathf.PI * numJumps))));

        /// <summary>Swings the scale by punch, dying away, back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            float waves = Math.Max(1f, (float)Math.Round(vibrato * duration));
            return Offset(t, true, duration, p =>
            {
                float w = Mathf.Sin(p * Mathf.PI * waves) * (1f - p);
                return punch * (w < 0f ? w * elasticity : w);
            });
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => t.DOShakePosition(duration, Vector3.one * strength, vibrato, randomness, snapping, fadeOut);

        /// <summary>Shakes the local position within strength (a fixed pattern) and ends where it was.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // randomness is ignored, so the shake follows the same fixed zigzag every time.
            // DOTween picks random directions within randomness degrees.
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            Func<int, Vector3> point = k =>
            {
                if (k <= 0 || k >= n)
                {
                    return Vector3.zero;
                }
                float s = (k % 2 == 0 ? 1f : -1f) * (fadeOut ? 1f - (float)k / n : 1f);
                return new Vector3(strength.x * (0.5f + 0.5f * Mathf.Abs(Mathf.Cos(k * 1.3f))),
                    -strength.y * (0.5f + 0.5f * Mathf.Abs(Mathf.Sin(k * 1.7f))),
                    strength.z * (0.5f + 0.5f * Mathf.Abs(Mathf.Cos(k * 2.9f)))) * s;
            };
            return Offset(t, false, duration, p =>
            {
                float x = Mathf.Clamp01(p) * n;
                int k = Math.Min(n - 1, (int)x);
                return V3(point(k), point(k + 1), x - k);
            });
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration,
                (a, b, p) => a + (b - a) * p);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => DOTween.Make(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y),
                endValue, duration, DOTween.Lerp);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => DOTween.Make(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y),
                endValue, duration, DOTween.Lerp);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Fade(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => DOTween.Make(g, () => g.color, c => g.color = c, endValue, duration, C);

        /// <summary>Types endValue over the start text, letter by letter.</summary>
        public static Tweener DOText(this Text text, string endValue, float duration)
            => DOTween.Make(text, () => text.text ?? string.Empty, s => text.text = s, endValue ?? string.Empty, duration,
                (a, b, p) =>
                {
                    int n = Math.Clamp((int)Math.Round(b.Length * p), 0, b.Length);
                    return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : string.Empty);
                });

        public static Tweener DOColor(this Outline o, Color endValue, float duration)
            => DOTween.Make(o, () => o.effectColor, c => o.effectColor = c, endValue, duration, C);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => DOTween.Make(g, () => g.alpha, a => g.alpha = a, endValue, duration, DOTween.Lerp);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => Fade(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
            => DOTween.Make(r, () => r.color, c => r.color = c, endValue, duration, C);

        public static Tweener DOFade(this Material m, float endValue, float duration)
            => Fade(m, () => m.color, c => m.color = c, endValue, duration);

        public static Tweener DOColor(this Material m, Color endValue, float duration)
            => DOTween.Make(m, () => m.color, c => m.color = c, endValue, duration, C);

        public static Tweener DOFade(this AudioSource s, float endValue, float duration)
            => DOTween.Make(s, () => s.volume, v => s.volume = v, endValue, duration, DOTween.Lerp);

        public static Tweener DOSetFloat(this AudioMixer mixer, string floatName, float endValue, float duration)
            => DOTween.Make(mixer, () => mixer.GetFloat(floatName, out float v) ? v : 0f, v => mixer.SetFloat(floatName, v),
                endValue, duration, DOTween.Lerp);

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        private static Vector3 V3(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        private static Color C(Color a, Color b, float p) => a + (b - a) * p;

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>Tweens one axis; the other axes keep whatever they hold each frame.</summary>
        private static Tweener Axis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
            => DOTween.Make(target, () => Get(get(), axis), x =>
            {
                Vector3 v = get();
                if (axis == 0)
                {
                    v.x = x;
                }
                else if (axis == 1)
                {
                    v.y = x;
                }
                else
                {
                    v.z = x;
                }
                set(v);
            }, endValue, duration, DOTween.Lerp);

        private static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
            => DOTween.Make(target, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, duration, DOTween.Lerp);

        /// <summary>Fast: to the end angles by the shortest way; WorldAxisAdd: adds the angles about the world axes.</summary>
        private static Tweener Rotate(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration,
            RotateMode mode)
            => DOTween.Make(t, () => get(), q => set(q), Quaternion.identity, duration, (q0, unused, p) =>
            {
                // Only WorldAxisAdd is told apart. FastBeyond360 and LocalAxisAdd fall through to
                // the shortest-way path below, whereas DOTween turns through the full angles for
                // FastBeyond360 and adds them about the local axes for LocalAxisAdd.
                if (mode == RotateMode.WorldAxisAdd)
                {
                    return Quaternion.Euler(endValue * p) * q0;
                }
                Vector3 e0 = q0.eulerAngles;
                Vector3 d = new Vector3(Mathf.DeltaAngle(e0.x, endValue.x), Mathf.DeltaAngle(e0.y, endValue.y),
                    Mathf.DeltaAngle(e0.z, endValue.z));
                return Quaternion.Euler(e0 + d * p);
            });

        /// <summary>Adds a moving offset to the local position or scale, so it stacks with other tweens.</summary>
        private static Tweener Offset(Transform t, bool scale, float duration, Func<float, Vector3> offset)
        {
            Vector3 last = Vector3.zero;
            // Each frame adds only the change in offset on top of whatever the value holds, so a
            // punch or shake here stacks with other tweens. DOTween's punch and shake instead set
            // the value along a path of points worked out from where it started.
            return DOTween.Make(t, () =>
            {
                last = Vector3.zero;
                return 0f;
            }, p =>
            {
                Vector3 o = offset(p);
                if (scale)
                {
                    t.localScale += o - last;
                }
                else
                {
                    t.localPosition += o - last;
                }
                last = o;
            }, 1f, duration, DOTween.Lerp);
        }
    }
}
