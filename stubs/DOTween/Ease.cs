// Stand-in for DOTween's DG.Tweening.Ease: the easing curves, with DOTween's numbering. Each one
// is computed by Core.EaseManager; Unset means the default (OutQuad for tweeners).
namespace DG.Tweening
{
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
        InCubic = 8,
        OutCubic = 9,
        InOutCubic = 10
    }
}
