/*
 * Spreads cover cells. A combo reproduces cover from its source place into each combo place that
 * holds a chip without a bonus. Bombs also call DoReproduct directly.
 */
using System;
using UnityEngine;

internal class CoverFunc : IComboFunc
{
    public void OnCombo(M3Place place, M3Combo combo)
    {
        for (int i = 0; i < combo.Places.Count; ++i)
        {
            M3Place item = combo.Places[i];
            if (item.Chip != null && !item.Chip.HaveBonus)
            {
                DoReproduct(place, item);
            }
        }
    }

    public static void DoReproduct(M3Place from, M3Place to)
    {
        if (!to.CellData.IsSpace)
        {
            // Cover is reproduced only into non-space cells that either have no health left or are
            // Simple. The target's cell then sends its task update.
            if (to.CellData.Health <= 0 || to.CellData.Type == M3CellType.Simple)
            {
                GameWnd.Field.DoReproduct(
                    from,
                    to,
                    M3ChipType.None,
                    M3ChipBonus.None,
                    M3CellType.Cover
                );
                to.Cell.SendTask(to);
            }
        }
    }
}
