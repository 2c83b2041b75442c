// Stand-in for DOTween's DG.Tweening.Core.Easing.EaseManager (internal here): maps the linear
// progress of a tween cycle (0..1) to its eased progress with the standard easing equations.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float t)
        {
            // Progress at or past either end gives exactly 0 or 1 in this stub, while DOTween's
            // EaseManager runs the equation as is (its OutQuad at 1.5 gives 0.75).
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2.0);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.InOutSine:
                    return (float)(0.5 - 0.5 * Math.Cos(t * Math.PI));
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.OutQuad:
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
