// Stand-in for DOTween's DG.Tweening.LogBehaviour: how much DOTween logs (kept by DOTween.Init).
namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }
}
