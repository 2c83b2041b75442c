/// <summary>
/// Chip view whose swap speed is half that of the base chip view.
/// </summary>
internal class M3RoadCharView : M3ChipView
{
    public override float SwapSpeed => base.SwapSpeed*0.5f;
}
