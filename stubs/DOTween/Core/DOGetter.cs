// Stand-in for DOTween's DG.Tweening.Core.DOGetter: reads the value a tween animates.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
