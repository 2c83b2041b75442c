/*
 * Spawned chips cannot be destroyed until they reach the last line; OnPlace then registers a
 * special spawn of the same chip type with no bonus, makes the chip destroyable and collects it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ThingFunc : ILastLineFunc, ISpawnFunc
{
    public void OnPlace(M3Field field, int cell)
    {
        var place = field.Place(cell);
        field.RegSpecialSpawn(place.Chip.Type, M3ChipBonus.None);
        place.Chip.CanBeDestroy = true;
        var cmd = M3CmdQueue.Push<M3CmdCollectOne>(new M3CmdCollectOne());
        cmd.Setup(place.Item, 0);
        place.DoCollect(field);
    }

    public void OnSpawn(M3Field field, int cell)
    {
        field.Place(cell).Chip.CanBeDestroy = false;
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        return 0;
    }
}
