// Stand-in for DOTween's DG.Tweening.LoopType: how a looping tween starts its next cycle.
namespace DG.Tweening
{
    public enum LoopType
    {
        /// <summary>Each cycle starts again from the start value.</summary>
        Restart,
        /// <summary>Cycles go forward and back in turn.</summary>
        Yoyo,
        /// <summary>Each cycle goes on from where the previous one ended (ignored by sequences).</summary>
        Incremental
    }
}
