// Stand-in for DOTween's DG.Tweening.Tweener: a tween that animates one value. It turns the
// elapsed time into the eased progress of its cycle (with Incremental loops adding whole cycles)
// and lets TweenerCore write the value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }

        internal override void ApplyRange(float from, float to)
        {
            Split(to, out int loop, out float inLoop);
            float k = EasedProgress(loop, inLoop);
            if (loopType == LoopType.Incremental)
            {
                k += loop;
            }
            ApplyProgress(k);
        }

        /// <summary>Writes the value at progress k (0 = start, 1 = end; above 1 for Incremental loops).</summary>
        internal abstract void ApplyProgress(float k);
    }
}
