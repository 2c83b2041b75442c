// Stand-in for DOTween's DG.Tweening.TweenExtensions: queries on a tween (its duration).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Duration of one cycle, or of all of them (infinite for endless loops).</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }
    }
}
