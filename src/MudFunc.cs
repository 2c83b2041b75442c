/*
 * At level start, places mud crystals under mud chips. The needed count comes from the first valid
 * MudCrystal task, or from zone tasks if that gives zero. Health already counted for the task is
 * subtracted, and the rest is marked on random mud chips without a crystal. If there are too few
 * chips, the level task's value is lowered by the shortfall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MudFunc : IFieldFunc
{
    public bool NeedAllLock => false;

    public void OnStart(M3Field field)
    {
        var taskIndex = -1;
        var mudCrystal = 0;
        for (var i = 0; i < GameData.Level.Tasks.Length; ++i)
        {
            var task = GameData.Level.Tasks[i];
            if (task.IsValid && task.Type == M3TaskType.MudCrystal)
            {
                mudCrystal = task.Value;
                taskIndex = i;
                break;
            }
        }

        // Zone tasks are only checked when the main tasks give zero. Their index is not kept, so a
        // shortfall from them adjusts no task.
        if (mudCrystal == 0)
        {
            for (var i = 0; i < GameData.Level.ZoneTasks.Length; ++i)
            {
                var task = GameData.Level.ZoneTasks[i];
                if (task.IsValid && task.Type == M3TaskType.MudCrystal)
                {
                    mudCrystal = task.Value;
                    break;
                }
            }
        }

        // A task of 10 with 4 already counted leaves 6 crystals to place.
        mudCrystal -= Match3Helper.GetHealthForTask(GameData.Level, M3TaskType.MudCrystal);

        if (mudCrystal <= 0)
        {
            return;
        }

        var allowed = new List<int>(M3Field.Size);
        for (var i = 0; i < M3Field.Size; ++i)
        {
            var chip = field.Place(i).ChipData;
            // A CurParam1 below 1 marks a mud chip that has no crystal yet.
            if (chip.Type == M3ChipType.Mud && chip.CurParam1 < 1)
            {
                allowed.Add(i);
            }
        }
        // Each pick is removed from the list, so no chip gets two crystals.
        while (mudCrystal > 0 && allowed.Count > 0)
        {
            var index = Helper.SyncRand(0, allowed.Count);
            var place = field.Place(allowed[index]);
            place.Chip.SetCurParam(place, 1);
            allowed.RemoveAt(index);
            --mudCrystal;
        }

        // With 6 to place and only 4 mud chips free, 2 remain, and a task of 10 becomes 8.
        if (taskIndex >= 0 && mudCrystal > 0)
        {
            GameData.Level.Tasks[taskIndex].Value -= mudCrystal;
        }
    }

    public void OnTurn(
        M3Field field
    )
    {
    }

    public void SkipNextTurn()
    {
    }

    public void OnCellCollect(M3Field field, int cell)
    {
    }

    public void OnUpdate(M3Field field)
    {
    }

    public void OnDrop(M3Field field)
    {
    }
}
