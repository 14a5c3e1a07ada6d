// Stand-in for DOTween's static DOTween class (DG.Tweening): Init, To and Sequence, and the list of
// running tweens, advanced once per frame by the engine stand-in's tween phase (Engine.Tweening) and
// cleared, without callbacks, when the engine starts a new scene (Engine.SceneReset).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { ErrorsOnly }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        /// <summary>Nothing to set up here: tweens always run safely and log errors.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            Hook();
        }

        /// <summary>A tween of any Vector3 value through a getter and a setter (no target).</summary>
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweens.Vec3(null, () => getter(), v => setter(v), endValue, duration);
        }

        /// <summary>An empty sequence; it starts playing on the next frame.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Register(Tween t)
        {
            Hook();
            running.Add(t);
        }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.Tweening += Update;
            Engine.SceneReset += KillAll;
        }

        static void Update(float dt)
        {
            // Tweens made by callbacks during this pass start on the next frame.
            foreach (Tween t in running.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.killed = true; // one failing tween stops alone
                    UnityEngine.Debug.LogException(e);
                }
            }
            running.RemoveAll(t => t.killed || t.parent != null);
        }

        /// <summary>Stops every running tween of this target where it is; none calls OnComplete.</summary>
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (Tween t in running)
            {
                if (t is Tweener tweener && ReferenceEquals(tweener.target, target)) t.killed = true;
            }
        }

        static void KillAll()
        {
            foreach (Tween t in running) t.killed = true;
            running.Clear();
        }
    }
}
