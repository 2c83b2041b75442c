// Stand-in for DOTween's DG.Tweening.Plugins.Options.VectorOptions: the options type of vector
// tweens (TweenerCore's third type argument). The game sets no option, so it has no members.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
