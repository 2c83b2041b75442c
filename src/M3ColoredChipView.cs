/*
 * Chip view with a serialized color type, which it reports to the field as Param1.
 */
using UnityEngine;

internal class M3ColoredChipView : M3SpecialSpawnChipView
{
    [Space(5)]
    [SerializeField]
    private M3ChipType _color;

    public M3ChipType Color { get { return _color; } }

    public override int Param1
    {
        get
        {
            return (int)_color;
        }
    }
}
