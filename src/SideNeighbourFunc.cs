/*
 * Collects a chip when a side neighbour of it is triggered, as long as the chip is not empty and
 * can be destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SideNeighbourFunc : INeighbourFunc
{
    public void OnNeighbour(M3Field field, int cell, int neighbour)
    {
        var place = field.Place(cell);

        if (!place.IsSideNeighbour(field.Place(neighbour)))
            return;

        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return;

        var cmd = M3CmdQueue.Push<M3CmdCollectOne>(new M3CmdCollectOne());
        cmd.Setup(place.Item, 0);
        // Collects through the place, not the chip, after queuing the collect command.
        place.DoCollect(field);
    }

    public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
    {
        return CountNeighbours(field, cell, neighbour, type, bonus, valid);
    }

    /// <summary>
    /// Applies the same side and destroyability checks as OnNeighbour, but returns 0 on every path.
    /// </summary>
    public static int CountNeighbours(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, List<int> valid)
    {
        var place = field.Place(cell);

        if (!place.IsSideNeighbour(field.Place(neighbour)))
            return 0;

        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return 0;

        var value = 0;

        return value;
    }
}
