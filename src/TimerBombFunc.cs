/*
 * Counts down timer bombs each turn and, when one runs out, spreads its spawn chip and bonus onto
 * randomly chosen chips. OnTurn scans every cell, decrements CurParam1 of each TimerBomb chip and
 * runs DoGrow when the counter is zero or less; afterwards it queues and processes one turn
 * command for the TimerBomb bonus.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TimerBombFunc : IFieldFunc
{
    public void OnStart(M3Field field)
    {

    }

    public void OnTurn(M3Field field)
    {
        for (int i = 0; i < M3Field.Size; ++i)
        {
            var place = field.Place(i);

            if (place.Chip.Bonus == M3ChipBonus.TimerBomb)
            {
                --place.Chip.CurParam1;

                if (place.Chip.CurParam1 <= 0)
                    DoGrow(field, place.Chip.Ext<M3TimerBombDataExt>(), place);
            }
        }
        M3CmdQueue.Push<M3CmdOnTurn>(new M3CmdOnTurn(M3ChipType.None, M3ChipBonus.TimerBomb)).Process(field);
    }

    public void SkipNextTurn()
    {
    }

    public void OnCellCollect(M3Field field, int cell)
    {

    }

    private void DoGrow(M3Field field, M3TimerBombDataExt ext, M3Place place)
    {
        // For each of SpawnCount picks, a random cell is rerolled up to ten times until it holds a
        // destroyable color chip or the spawn chip type, with no bonus or the spawn bonus, not
        // already chosen.
        var list = new List<M3CmdItem>();

        for (int i = 0; i < ext.SpawnCount; ++i)
        {
            var cell = Helper.SyncRand(0, M3Field.Size);
            var target = field.Place(cell);

            for (int j = 0; j < 10; ++j)
            {
                if (!target.Chip.IsEmpty)
                {
                    if (target.Chip.IsColor || target.Chip.Type == ext.SpawnChip)
                    {
                        if (target.Chip.CanBeDestroy)
                        {
                            if (target.Chip.Bonus == M3ChipBonus.None || target.Chip.Bonus == ext.SpawnBonus)
                            {
                                if (!list.Contains(target.Item))
                                    break;
                            }
                        }
                    }
                }
                cell = Helper.SyncRand(0, M3Field.Size);
                target = field.Place(cell);
            }

            // The last candidate is checked again, so a pick is kept only if valid; failed picks
            // are dropped, so the list can hold fewer than SpawnCount items, e.g. three picks may
            // give two.
            if (!target.Chip.IsEmpty)
            {
                if (target.Chip.IsColor || target.Chip.Type == ext.SpawnChip)
                {
                    if (target.Chip.CanBeDestroy)
                    {
                        if (target.Chip.Bonus == M3ChipBonus.None || target.Chip.Bonus == ext.SpawnBonus)
                        {
                            if (!list.Contains(target.Item))
                                list.Add(target.Item);
                        }
                    }
                }
            }
        }

        var grow = M3CmdQueue.Push<M3CmdGrowerGrow>(new M3CmdGrowerGrow());
        grow.Setup(place.Item, list, ext.SpawnChip, ext.SpawnBonus, true);

        grow.Process(field);
    }

    public void OnUpdate(M3Field field)
    {

    }
}
