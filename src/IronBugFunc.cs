/*
 * Iron bug chip. It takes damage when a side neighbour is collected. After being damaged it flags
 * itself to skip its next turn, and on its turns it heals while it still has health.
 */
using System.Collections.Generic;
using UnityEngine;

internal class IronBugFunc : IDoDamageFunc, INeighbourFunc, IOnTurnFunc
{
    public bool NeedDoChipDamage => true;

    public void OnNeighbourCollect(M3Place place, M3Place neighbour, float delay)
    {
        // Diagonal neighbours do not affect the bug.
        if (!place.IsSideNeighbour(neighbour))
        {
            return;
        }

        // An empty or indestructible chip takes no damage.
        if (place.ChipData.IsEmpty || !place.ChipData.CanBeDestroy)
        {
            return;
        }
        place.Chip.DoDamage(place, delay);
    }

    public void OnNeighbourDamage(M3Place place, M3Place neighbour, float delay)
    {
    }

    /// <summary>
    /// The field and index form routes to the neighbour-collect handler with no delay.
    /// </summary>
    public void OnNeighbour(M3Field field, int cell, int neighbour) => OnNeighbourCollect(field.Place(cell), field.Place(neighbour), 0f);

    public int Count(
        M3Field field,
        int cell,
        int neighbour,
        M3ChipType type,
        M3ChipBonus bonus,
        M3TaskType task,
        List<int> valid
    )
    {
        // Counts through the shared side-neighbour counter, which does not take the task argument.
        return SideNeighbourFunc.CountNeighbours(
            field,
            cell,
            neighbour,
            type,
            bonus,
            valid
        );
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

    public void DoPreDamage(M3Place place, float delay)
    {
    }

    public void DoAfterDamage(M3Place place, float delay)
    {
        // An empty or indestructible chip gets no skip flag.
        if(place.ChipData.IsEmpty || !place.ChipData.CanBeDestroy)
        {
            return;
        }
        place.Chip.SkipNextTurn = true;
    }
    public void OnTurn(M3Place place)
    {
        // Healing happens only above zero health, so a chip already at zero is not restored.
        if(place.Chip.ChipData.Health > 0)
        {
            place.Chip.DoHeal(place, 0f);
        }
    }
}
