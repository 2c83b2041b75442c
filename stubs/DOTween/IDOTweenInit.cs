// Stand-in for DOTween's DG.Tweening.IDOTweenInit: what DOTween.Init returns for chaining. The game
// chains nothing to it, so it declares no members.
namespace DG.Tweening
{
    public interface IDOTweenInit
    {
    }
}
