/*
 * One colored look of a skin variant: a game object, its color and the sprites whose alpha can be
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class ChipSkin_ColorStruct
{
    public ChipSkin.CHIP_COLOR  chipColor;
    public GameObject           gameObject;
    public List<SpriteRenderer> list_SpriteRenderer;

    public bool CompareToColor(ChipSkin.CHIP_COLOR _chipColor)
    {
        // Comparing also shows or hides the object, so the check doubles as selection.
        bool result             = chipColor == _chipColor;
        gameObject.SetActive(result);

        return result;
    }
    public void AlphaUpdate(float val)
    {
        foreach (SpriteRenderer spriteRenderer in list_SpriteRenderer)
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, val);
    }
}
