/*
 * A chip that is locked while spawning: OnSpawn clears CanDrop and CanBeDestroy and registers
 * AfterSpawn with the field's waiters to restore both. Once unlocked it is collected when a side
 * neighbour triggers it, and both Count overloads report zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class SandClockFunc : ISpawnFunc, ICollectFunc, INeighbourFunc
{
    public void OnNeighbour(M3Field field, int cell, int neighbour)
    {
        var place = field.Place(cell);

        if (!place.IsSideNeighbour(field.Place(neighbour)))
            return;

        // Empty or locked chips, such as one still waiting for AfterSpawn, are not collected.
        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return;

        OnCollect(field, cell);
    }

    public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
    {
        return 0;
    }

    public void OnSpawn(M3Field field, int cell)
    {
        var chip = field.Place(cell).Chip;
        chip.CanDrop = false;
        chip.CanBeDestroy = false;

        field.AddWaiter(AfterSpawn, chip, cell);
    }

    private void AfterSpawn(M3Field field, M3Place[] places, int cell)
    {
        var chip = field.Place(cell).Chip;
        chip.CanDrop = true;
        chip.CanBeDestroy = true;
    }

    public bool OnCollect(M3Field field, int cell)
    {
        var place = field.Place(cell);
        // A collect command for this item is queued before the chip collects itself; false is
        // returned on every path.
        var cmd = M3CmdQueue.Push<M3CmdCollectOne>(new M3CmdCollectOne());
        cmd.Setup(place.Item, 0);
        place.Chip.DoCollectChip(field);
        return false;
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        return 0;
    }
}
