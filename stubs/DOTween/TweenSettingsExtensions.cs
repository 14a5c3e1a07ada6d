// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings the game uses
// (SetDelay, SetEase, SetRelative, SetLoops, OnComplete); each returns the same tween for chaining.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Waits this long before starting (the start value is taken after the wait).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        /// <summary>Plays the tween this many times (-1: forever); Yoyo plays every other loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Called once, after the last loop; never when the tween is killed.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
