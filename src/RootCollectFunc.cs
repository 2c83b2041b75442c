/*
 * Neighbour handler for Roots chips. When a side neighbour reacts, the root is collected and the
 * Roots task's reproduction skips its next turn. Count delegates to
 * SideNeighbourFunc.CountNeighbours.
 */
using System.Collections.Generic;

// functions for Roots chip
internal class RootCollectFunc : INeighbourFunc
{
    public void OnNeighbour(M3Field field, int cell, int neighbour)
    {
        var place = field.Place(cell);
        var place2 = field.Place(neighbour);
        if (!place.IsSideNeighbour(place2))
            return;

        // Empty or indestructible roots are left alone, so no turn is skipped for them.
        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return;

        // Requires FuncFabric.Init to have run, since GetField returns null before that.
        FuncFabric.GetField(M3TaskType.Roots).SkipNextTurn();

        // collect root
        var cmd = M3CmdQueue.Push(new M3CmdCollectOne());
        // The collect-one command is queued before the model collect runs.
        cmd.Setup(place.Item, 0);
        place.DoCollect(field);
    }

    public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
    {
        return SideNeighbourFunc.CountNeighbours(field, cell, neighbour, type, bonus, valid);
    }
}
