// Stand-in for DOTween's Ease (DG.Tweening): the ease curves the game names, plus OutQuad, DOTween's
// default; each maps a time fraction in [0, 1] to a value fraction (0 -> 0, 1 -> 1).
using System;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }

    internal static class Easing
    {
        const float Overshoot = 1.70158f; // the usual "back" overshoot (about 10 %)

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: { float u = 1 - x; return 1 - u * u * u; }
                case Ease.InOutCubic:
                    if (x < 0.5f) return 4 * x * x * x;
                    { float u = 2 - 2 * x; return 1 - u * u * u / 2; }
                case Ease.InBack: return (Overshoot + 1) * x * x * x - Overshoot * x * x;
                case Ease.OutBack: { float u = x - 1; return 1 + (Overshoot + 1) * u * u * u + Overshoot * u * u; }
                default: { float u = 1 - x; return 1 - u * u; } // OutQuad
            }
        }
    }
}
