/*
 * A bomb whose blast area is the 3 by 3 block of places centred on its cell.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BombSmallFunc : BombCommonFunc
{
    protected override List<M3Place> GetArea(M3Field field, int cell)
    {
        return Match3Helper.GetArea(field, cell, 3, 3, true);
    }
}
