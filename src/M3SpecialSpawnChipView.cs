using UnityEngine;

/// <summary>
/// Shared base for chips that spawn other pieces; it only keeps their parameter in the model.
/// </summary>
internal class M3SpecialSpawnChipView : M3ChipView
{
    public virtual void SetCurParam(M3Place place, int val)
    {
        place.Chip.CurParam1 = val;
    }
}
