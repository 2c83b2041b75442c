/*
 * A spawned vertical area bomb that goes off at once: OnSpawn collects its own cell and the side
 * cells left and right, then gathers three north-south lines into one bomb combo. Count and
 * OnApply use the same three columns, skipping a side column that falls outside the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class VertAreaBombFunc : ISpawnFunc, IM3CmdBombComboApplier
{
    public void OnSpawn(M3Field field, int cell)
    {
        // The command is queued first but only filled by Setup once the combo list is complete.
        var cmd = new M3CmdBombCombo();
        M3CmdQueue.Push(cmd);
        var combo = new List<M3CmdItem>();
        var one = field.Place(cell).Item;
        field.Place(cell).DoCollect(field);
        combo.Add(one);
        int x = cell % M3Field.Width;
        var place = field.Place(cell);

        if ((x - 1) >= 0)
        {
            // The left neighbour is read through DirW, and the right one below through DirE.
            var left = place.Neighbours[M3Field.DirW];

            if (!left.Chip.IsEmpty && left.Chip.CanBeDestroy)
            {
                // Chips with their own collect function are collected but left out of the combo;
                // others are added before collecting.
                if (left.Chip.HaveCollectFunc)
                    left.DoCollect(field);
                else
                {
                    combo.Add(left.Item);
                    left.DoCollect(field);
                }
            }
        }

        if ((x + 1) < M3Field.Width)
        {
            var right = place.Neighbours[M3Field.DirE];

            if (!right.Chip.IsEmpty && right.Chip.CanBeDestroy)
            {
                if (right.Chip.HaveCollectFunc)
                    right.DoCollect(field);
                else
                {
                    combo.Add(right.Item);
                    right.DoCollect(field);
                }
            }
        }

        // Example: at x = 0 only the centre and right columns are added, and at the last column
        // only the left and centre.
        if ((x - 1) >= 0)
            LineBombFunc.AddLine(field, cell - 1, M3Field.DirN, M3Field.DirS, combo);

        LineBombFunc.AddLine(field, cell, M3Field.DirN, M3Field.DirS, combo);

        if ((x + 1) < M3Field.Width)
            LineBombFunc.AddLine(field, cell + 1, M3Field.DirN, M3Field.DirS, combo);

        // The spawn cell's item is passed as the origin and this object as the applier whose
        // OnApply runs the lines.
        cmd.Setup(combo, one, this);
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        int value = 0;
        int x = cell % M3Field.Width;

        if ((x - 1) >= 0)
            value += LineBombFunc.Count(field, cell - 1, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);

        value += LineBombFunc.Count(field, cell, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);

        if ((x + 1) < M3Field.Width)
            value += LineBombFunc.Count(field, cell + 1, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);

        return value;
    }

    public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
    {
        int x = item.Cell % M3Field.Width;

        if ((x - 1) >= 0)
            LineBombFunc.ApplyCmd(field, item.Cell - 1, combo, M3Field.DirN, M3Field.DirS);

        // Only the centre column's value is returned.
        float r = LineBombFunc.ApplyCmd(field, item.Cell, combo, M3Field.DirN, M3Field.DirS);

        if ((x + 1) < M3Field.Width)
            LineBombFunc.ApplyCmd(field, item.Cell + 1, combo, M3Field.DirN, M3Field.DirS);

        return r;
    }
}
