// Stand-in for DOTween's shortcut extensions (DG.Tweening, with its UI and audio modules): the DO...
// methods the game calls on Transform, RectTransform, Graphic, CanvasGroup, SpriteRenderer, AudioSource
// and ScrollRect. Each makes a Tweener that reads its start value when it starts and writes the value
// through the standard Unity member of that type. DOKill stops a component's running tweens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOKill(this Component target) => DOTween.Kill(target);

        // Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => Tweens.Vec3(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => Tweens.Float(t, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => Tweens.Float(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration);

        /// <summary>Turns to these euler angles (degrees), each axis the short way round.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => Tweens.Make(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration,
                (a, b) => a + b, (a, b, f) => a + (b - a) * f,
                (from, to) => new Vector3(from.x + Tweens.ShortAngle(to.x - from.x),
                                          from.y + Tweens.ShortAngle(to.y - from.y),
                                          from.z + Tweens.ShortAngle(to.z - from.z)));

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => Tweens.Vec3(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Tweens.Float(t, () => t.localScale.y, v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
            => Tweens.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration,
                (a, b) => a + b, (a, b, f) => a + (b - a) * f);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
            => Tweens.Float(t, () => t.anchoredPosition.x, v => { Vector2 p = t.anchoredPosition; p.x = v; t.anchoredPosition = p; }, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => Tweens.Float(t, () => t.anchoredPosition.y, v => { Vector2 p = t.anchoredPosition; p.y = v; t.anchoredPosition = p; }, endValue, duration);

        /// <summary>
        /// Shakes the anchored position about where it was when the shake started: vibrato swings per
        /// second along strength, each turned by up to randomness degrees, smaller and smaller when
        /// fadeOut; it ends back at the start position. The ease is not used.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, Vector2 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector2 start = default;
            Vector2[] points = null;
            return new Tweener(t, duration,
                tw => () =>
                {
                    start = t.anchoredPosition;
                    points = Tweens.ShakePoints(strength, Math.Max(2, (int)(vibrato * duration)), randomness, fadeOut);
                },
                tw => p =>
                {
                    Vector2 v = start;
                    if (p > 0 && p < duration)
                    {
                        double x = p / duration * (points.Length - 1);
                        int i = (int)x;
                        v = start + points[i] + (points[i + 1] - points[i]) * (float)(x - i);
                        if (snapping) v = new Vector2(MathF.Round(v.x), MathF.Round(v.y));
                    }
                    t.anchoredPosition = v;
                });
        }

        // Alpha and volume fades

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Tweens.Float(g, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => Tweens.Float(g, () => g.alpha, v => g.alpha = v, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => Tweens.Float(r, () => r.color.a, v => { Color c = r.color; c.a = v; r.color = c; }, endValue, duration);

        /// <summary>Fades the volume.</summary>
        public static Tweener DOFade(this AudioSource a, float endValue, float duration)
            => Tweens.Float(a, () => a.volume, v => a.volume = v, endValue, duration);

        // ScrollRect

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration)
            => Tweens.Float(s, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue, duration);
    }

    /// <summary>Builds tweeners of one value from a getter and a setter.</summary>
    internal static class Tweens
    {
        static readonly System.Random random = new System.Random(1);

        /// <summary>
        /// A tweener of a value: the start is read when it starts, the end is the given value (or start +
        /// value when relative, then passed through adjustEnd). At the ends it writes exactly the start or end.
        /// </summary>
        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, float, T> lerp, Func<T, T, T> adjustEnd = null)
        {
            T from = default, to = endValue;
            return new Tweener(target, duration,
                tw => () =>
                {
                    from = get();
                    to = tw.relative ? add(from, endValue) : endValue;
                    if (adjustEnd != null) to = adjustEnd(from, to);
                },
                tw => p => set(p >= duration ? to : p <= 0 ? from : lerp(from, to, tw.Fraction(p))));
        }

        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
            => Make(target, get, set, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);

        internal static Tweener Vec3(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
            => Make(target, get, set, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);

        /// <summary>An angle difference brought into [-180, 180).</summary>
        internal static float ShortAngle(float delta) => ((delta % 360f) + 540f) % 360f - 180f;

        /// <summary>Offsets for a shake: zero at both ends, alternating sides in between.</summary>
        internal static Vector2[] ShakePoints(Vector2 strength, int swings, float randomness, bool fadeOut)
        {
            var points = new Vector2[swings + 1];
            points[0] = new Vector2(0, 0);
            points[swings] = new Vector2(0, 0);
            for (int i = 1; i < swings; i++)
            {
                float size = (i % 2 == 1 ? 1f : -1f) * (fadeOut ? 1f - (float)i / swings : 1f);
                double angle = (random.NextDouble() * 2 - 1) * randomness * Math.PI / 180;
                float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
                points[i] = new Vector2((strength.x * cos - strength.y * sin) * size, (strength.x * sin + strength.y * cos) * size);
            }
            return points;
        }
    }
}
