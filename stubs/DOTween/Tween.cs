// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): tweens that run on the engine
// stand-in's frame loop (see DOTween.cs), with delay, ease, relative end values, loops and OnComplete.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    /// <summary>Base of every tween: the timing shared by Tweener and Sequence.</summary>
    public abstract class Tween
    {
        internal const double Epsilon = 1e-5; // frame times are floats: snap times this close to a boundary

        internal float delay;
        internal int loops = 1;               // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;    // DOTween's default ease
        internal bool relative;
        internal TweenCallback onComplete;
        internal bool killed;
        internal Sequence parent;             // set once the tween is nested in a sequence
        internal bool started;                // the start value has been taken
        internal double elapsed;              // time since the tween began, delay included (root tweens only)

        /// <summary>Length of one loop, without delay.</summary>
        public abstract float Duration();

        /// <summary>Stops the tween where it is; OnComplete is not called.</summary>
        public void Kill()
        {
            killed = true;
        }

        /// <summary>Delay plus every loop (infinity when it loops forever).</summary>
        internal double FullLength => loops < 0 ? double.PositiveInfinity : delay + (double)Duration() * loops;

        internal abstract void Startup();              // takes the start values
        internal abstract void Render(double position); // shows the tween at a position inside one loop
        internal abstract bool TargetDestroyed();

        /// <summary>Shows the tween at time t since it began (delay included). True once every loop is done.</summary>
        internal bool Goto(double t)
        {
            t -= delay;
            if (t < -Epsilon)
            {
                if (!started) return false;
                t = 0;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            double d = Duration();
            if (d <= 0)
            {
                Render(0);
                return true;
            }
            double n = Math.Round(t / d);
            if (Math.Abs(t - n * d) < Epsilon) t = n * d;
            if (t < 0) t = 0;

            bool done = loops >= 0 && t >= d * loops;
            long loop;
            double p;
            if (done)
            {
                loop = loops - 1;
                p = d;
            }
            else
            {
                loop = (long)Math.Floor(t / d);
                p = t - loop * d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = d - p;
            Render(p);
            return done;
        }

        /// <summary>One frame for a tween that is not nested in a sequence. True when it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (TargetDestroyed())
            {
                killed = true; // a destroyed target kills the tween silently
                return true;
            }
            elapsed += dt;
            if (!Goto(elapsed)) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    /// <summary>A tween of one value from its start (taken when the tween starts) to an end value.</summary>
    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action startup;         // takes the start value (and works out the end value)
        readonly Action<double> render;  // shows the value at a position in [0, duration]

        internal Tweener(UnityEngine.Object target, float duration, Func<Tweener, Action> startup, Func<Tweener, Action<double>> render)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup(this);
            this.render = render(this);
            DOTween.Register(this);
        }

        public override float Duration() => duration;

        internal override void Startup() => startup();

        internal override void Render(double position) => render(position);

        internal override bool TargetDestroyed() => !ReferenceEquals(target, null) && target == null;

        /// <summary>The eased fraction at a position, or exactly 0 / 1 at the ends.</summary>
        internal float Fraction(double position)
        {
            if (position <= 0) return 0f;
            if (position >= duration) return 1f;
            return Easing.Evaluate(ease, (float)(position / duration));
        }
    }

    /// <summary>A group of tweens placed on one timeline, played (and looped) as one tween.</summary>
    public class Sequence : Tween
    {
        class Entry
        {
            public Tween tween;
            public double at;            // start time on the sequence's timeline
            public double shown = -1;    // local time last shown, -1: never
            public bool done;
        }

        readonly List<Entry> entries = new List<Entry>(); // ordered by start time
        double lastStart;                                 // where Join places its tween
        double position;                                  // last position shown, for the play direction

        internal Sequence()
        {
            DOTween.Register(this);
        }

        /// <summary>Adds the tween after everything in the sequence.</summary>
        public Sequence Append(Tween t) => Insert(Duration(), t);

        /// <summary>Adds the tween at the start time of the last one appended.</summary>
        public Sequence Join(Tween t) => Insert((float)lastStart, t);

        /// <summary>Adds the tween at a time on the sequence's timeline.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            lastStart = atPosition;
            int i = entries.Count;
            while (i > 0 && entries[i - 1].at > atPosition) i--;
            entries.Insert(i, new Entry { tween = t, at = atPosition });
            return this;
        }

        /// <summary>Length of one loop: the end of the last nested tween.</summary>
        public override float Duration()
        {
            double end = 0;
            foreach (Entry e in entries) end = Math.Max(end, e.at + e.tween.FullLength);
            return (float)end;
        }

        internal override void Startup() { }

        internal override void Render(double p)
        {
            // Nested tweens are shown in play order: forward by start time, backward in reverse,
            // so where two of them touch one value the later one on the timeline wins.
            bool backward = p < position;
            position = p;
            for (int k = 0; k < entries.Count; k++)
            {
                Entry e = entries[backward ? entries.Count - 1 - k : k];
                if (e.tween.killed) continue;
                double local = Math.Min(Math.Max(p - e.at, 0), e.tween.FullLength);
                if (p - e.at < -Epsilon && e.shown < 0) continue; // not reached yet
                if (local == e.shown) continue;
                e.shown = local;
                bool done = e.tween.Goto(local);
                if (done && !e.done) e.tween.onComplete?.Invoke();
                e.done = done;
            }
        }

        internal override bool TargetDestroyed()
        {
            foreach (Entry e in entries)
                if (e.tween.TargetDestroyed()) return true;
            return false;
        }
    }
}
