/*
 * Holds a chip's color and bomb type and shows the matching look. Each entry of list_ChipSkins is
 * one variant for a bomb type; SkinUpdate activates only the variants whose type matches, passes
 * the color to every variant and keeps the last matching one as curSkin, which AlphaUpdate then
 * uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class ChipSkin : ChipHelper
{
    public enum CHIP_COLOR
    {
        blue,
        green,
        purple,
        red,
        white,
        yellow,
        none = 999
    }
    public enum BOMB_TYPE
    {
        none,
        bomb_x,
        bomb_y,
        bomb_round,
        bomb_color,
    }

    static int count;

    public List<ChipSkin_Main>  list_ChipSkins;

    protected CHIP_COLOR        chipColor;
    protected BOMB_TYPE         bombType;
    protected ChipSkin_Main     curSkin;

    public BOMB_TYPE            BombType { get { return bombType; } }
    public CHIP_COLOR           ChipColor { get { return chipColor; } }
    // ============================================================================================================ GETTERS SETTERS
    public bool CompareSkin(ChipSkin skin)
    {
        // Skins match on color alone; bomb type is not compared.
        if (chipColor != skin.ChipColor)
            return false;

        return true;
    }
    public void AlphaUpdate(float val)
    {
        curSkin.AlphaUpdate(val);
    }
    // ============================================================================================================ SET SKIN
    public void SkinUpdate(BOMB_TYPE _chipType)
    {
        SkinUpdate(_chipType, chipColor);
    }
    public void SkinUpdate(BOMB_TYPE _bombType, CHIP_COLOR _chipColor)
    {
        bombType                = _bombType;
        chipColor               = _chipColor;

        foreach (ChipSkin_Main chipSkin in list_ChipSkins)
        {
            // curSkin is assigned only here, so SkinUpdate must run before AlphaUpdate.
            chipSkin.gameObject.SetActive(chipSkin.chipType == bombType);

            chipSkin.SetSkin(chipColor);

            if (chipSkin.chipType == bombType)
                curSkin     = chipSkin;
        }
    }
    // ============================================================================================================ DEBUG
    public void SetColor(int _color)
    {
        if (_color == -1)
            _color          = count % (Enum.GetValues(typeof(CHIP_COLOR)).Length - 1);

        SkinUpdate(BOMB_TYPE.none, (CHIP_COLOR)_color);
        count++;
    }
    // ============================================================================================================ INIT
    protected override void Init_Virtual()
    {
        // Every color entry of every variant is reset to full opacity.
        foreach (ChipSkin_Main chipSkin_Main in list_ChipSkins)
            foreach (ChipSkin_ColorStruct colorStruct in chipSkin_Main.list_ColorStruct)
                colorStruct.AlphaUpdate(1f);
    }
}
