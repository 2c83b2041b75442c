/*
 * A bomb variant that shows its first color entry whatever color is requested.
 */
using UnityEngine;

class ChipSkin_BombColor : ChipSkin_Main
{
    public override void SetSkin(ChipSkin.CHIP_COLOR chipColor)
    {
        curColorStruct = list_ColorStruct[0];
        curColorStruct.gameObject.SetActive(true);
    }
}
