using UnityEngine;

/// <summary>
/// Shared base for chips that spawn other pieces; adds nothing itself.
/// </summary>
internal class M3SpecialSpawnChipView : M3ChipView
{
}
