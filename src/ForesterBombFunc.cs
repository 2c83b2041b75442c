/*
 * Forester bomb. Each damage first lowers its bonus health, then damages the destroyable chips in
 * its west and east neighbours. In a combo, it upgrades the other eligible chips to horizontal
 * forester bombs that keep their own type.
 */
using UnityEngine;

internal class ForesterBombFunc : IComboFunc, IDoDamageFunc
{
    public bool NeedDoChipDamage => true;

    public void DoPreDamage(M3Place place, float delay)
    {
        // Bonus health drops before the damage is applied, once for every hit the bomb takes.
        place.ChipData.BonusHealth--;
    }

    public void DoAfterDamage(M3Place place, float delay)
    {
        var place2 = place.Neighbours[M3Field.DirW];
        if (place2.Chip != null && place2.Chip.CanBeDestroy)
        {
            place2.Chip.DoDamage(place2, delay);
        }

        place2 = place.Neighbours[M3Field.DirE];
        if ((place2.Chip != null) && place2.Chip.CanBeDestroy)
        {
            place2.Chip.DoDamage(place2, delay);
        }
    }

    public void OnCombo(M3Place place, M3Combo combo)
    {
        for (var i = 0; i < combo.Places.Count; ++i)
        {
            var item = combo.Places[i];
            // The combo's source place is skipped so the bomb does not upgrade itself.
            if ((place != null) && (item != place))
            {
                var chip = item.Chip;
                if ((chip != null) && !chip.IsDestroy)
                {
                    // Chips that already have their own damage function, such as other bombs, are
                    // left as they are, as are chips that cannot be destroyed or targeted by
                    // abilities.
                    if (chip.CanBeDestroy && item.ChipData.CanBeTargAbility && !chip.HaveDoDamageFunc)
                    {
                        var chipData = new M3Chip();
                        chipData.Type = chip.Type;
                        chipData.Bonus = M3ChipBonus.ForesterHorBomb;
                        chipData.OnSpawn(true);
                        GameWnd.Field.DoUpgradeChip(item, chipData);
                    }
                }
            }
        }
    }
}
