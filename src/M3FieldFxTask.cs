/// <summary>
/// A field effect that flies along its FlyCurve; Setup passes it the start and end transforms.
/// </summary>
internal class M3FieldFxTask : M3FieldFxBase
{
    private FlyCurve _fly;

    protected override void OnAwake()
    {
        base.OnAwake();
        _fly = GetComponent<FlyCurve>();
    }

    public void Setup(UnityEngine.Transform from, UnityEngine.Transform to)
    {
        _fly.SetTargets(from, to);
    }
}
