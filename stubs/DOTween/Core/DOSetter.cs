// Stand-in for DOTween's DG.Tweening.Core.DOSetter: writes the value a tween animates.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
