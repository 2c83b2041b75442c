/*
 * A skin variant for one bomb type that selects one of its color entries and fades its sprites.
 */
using System.Collections.Generic;
using UnityEngine;

class ChipSkin_Main : MonoBehaviour
{
    public ChipSkin.BOMB_TYPE       chipType;
    public List<ChipSkin_ColorStruct>    list_ColorStruct;

    protected ChipSkin_ColorStruct  curColorStruct;

    protected void UpdateColor(ChipSkin.CHIP_COLOR chipColor)
    {
        // Each entry hides or shows itself; if several match the last wins, and if none match
        // curColorStruct keeps its earlier value.
        foreach (ChipSkin_ColorStruct colorStruct in list_ColorStruct)
            if (colorStruct.CompareToColor(chipColor))
                curColorStruct      = colorStruct;
    }

    public void AlphaUpdate(float val)
    {
        curColorStruct.AlphaUpdate(val);
    }

    public virtual void SetSkin(ChipSkin.CHIP_COLOR chipColor)
    {
        UpdateColor(chipColor);
    }
}
