/*
 * Bomb chip behaviour. After the bomb's own damage, it works through an area that subclasses
 * supply via GetArea: it damages chips and runic plates there, spreads cover when the bomb stands
 * on a cover cell, damages shelves and spawns a blast effect on each place. Chips that carry their
 * own damage function are hit in a second pass, after the ordinary ones. When swapped, the chip in
 * the swapped cell is damaged after a short wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class BombCommonFunc : IDoDamageFunc, ISwapFunc
{
    public bool NeedDoChipDamage => true;

    public void DoPreDamage(M3Place place, float delay)
    {
    }

    public void DoAfterDamage(M3Place place, float delay)
    {
        const float DamageDelay = 0.1f;

        // The base GetArea returns null, so only subclasses that override it give this loop places
        // to visit.
        var area = GetArea(place.Field, place.Idx);
        // Cover spreads only when the bomb's own cell is a cover cell; otherwise cover stays null
        // and the reproduce step below is skipped.
        var cover = place.CellData.Type == M3CellType.Cover ? place : null;
        for (var i = 0; i < area.Count; ++i)
        {
            var item = area[i];
            if (item.Chip != null && item.Chip.CanBeDestroy && !item.Chip.HaveDoDamageFunc && item.ChipData.Zone == 0)
            {
                item.Chip.DoDamage(item, delay + DamageDelay, 0.0f);
            }

            if (item.Chip == null && item.Cell.Type == M3CellType.RunicPlate && item.ChipData.Zone == 0)
            {
                item.Cell.DoDamage(item, delay + DamageDelay, 0.0f);
            }

            // Cover reaches places left empty or holding a zone-0 chip whose health is already
            // gone, unless that chip is a shield.
            if (cover != null && (item.Chip == null || item.ChipData.Health <= 0 && item.ChipData.Zone == 0 && !item.Chip.IsShield))
            {
                CoverFunc.DoReproduct(cover, item);
            }

            M3ChipView.DamageShelfs(item, delay + DamageDelay);

            GameWnd.Field.SpawnFx(M3FieldFx.BombChip, area[i].Idx, delay);
        }

        // This second pass comes after the first has been queued, so chips with their own damage
        // reaction are hit after plain chips. The bomb's own place is excluded so it does not
        // damage itself again.
        for (var i = 0; i < area.Count; ++i)
        {
            var item = area[i];
            if (item != place && item.Chip != null && item.Chip.CanBeDestroy && item.Chip.HaveDoDamageFunc && item.ChipData.Zone == 0)
            {
                item.Chip.DoDamage(item, delay + DamageDelay, 0.0f);
            }
        }
    }

    protected virtual List<M3Place> GetArea(M3Field field, int cell)
    {
        return null;
    }

    public int Count(
        M3Field field,
        int cell,
        M3ChipType type,
        M3ChipBonus bonus,
        bool hidden,
        M3TaskType task,
        List<int> valid
    )
    {
        return 0;
    }

    public int Count(
        M3Field field,
        int cell,
        int pair,
        M3ChipType type,
        M3ChipBonus bonus,
        bool hidden,
        M3TaskType task,
        List<int> valid
    )
    {
        // A pair outside 0..Size-1 counts as nothing, instead of being passed on as a cell index.
        if (pair < 0 || pair >= M3Field.Size)
        {
            return 0;
        }

        return Count(field, pair, type, bonus, hidden, task, valid);
    }

    public void DoSwap(M3Place place, M3Place from)
    {
        const float DamageDelay = 0.1f;

        if (place.Chip != null)
        {
            if (from.Cell.Type == M3CellType.Cover)
            {
                CoverFunc.DoReproduct(from, place);
            }

            // The chip is held busy for 0.15 s, a little longer than the 0.1 s wait before its
            // damage.
            place.Chip.ForceBusy(DamageDelay + 0.05f);

            new TweenWait(
                DamageDelay,
                () =>
                {
                    // The chip is checked again after the wait because the place may have been
                    // emptied in the meantime.
                    if (place.Chip != null)
                    {
                        place.Chip.DoDamage(place, 0.0f);
                    }
                }
            ).DoAlive();
        }
    }

    public bool CanSwap(M3Place place, M3Place to)
    {
        return true;
    }

    public void OnSwap(M3Field field, int cell, int pair) => DoSwap(field.Place(cell), field.Place(pair));

    public bool CanSwap(M3Field field, int cell, int pair) => CanSwap(field.Place(cell), field.Place(pair));

    public int Count(
        M3Place place,
        M3Place to,
        M3ChipType type,
        M3ChipBonus bonus,
        bool hidden,
        M3TaskType task,
        List<int> valid
    )
    {
        return 0;
    }
}
