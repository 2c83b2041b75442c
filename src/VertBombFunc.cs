/*
 * Collecting this bomb generates a north-south line command with this object as applier; OnApply
 * applies the column, passes its result to the bomb chip's OnCollectChipCmd and returns it, and
 * Count uses the same line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class VertBombFunc : ICollectFunc, IM3CmdBombComboApplier
{
    public bool OnCollect(M3Field field, int cell)
    {
        LineBombFunc.GenerateFuncCmd(field, cell, M3Field.DirN, M3Field.DirS, this);
        return false;
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        return LineBombFunc.Count(field, cell, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);
    }

    public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
    {
        var value = LineBombFunc.ApplyCmd(field, item.Cell, combo, M3Field.DirN, M3Field.DirS);
        field.Place(item.Cell).Chip.OnCollectChipCmd(0, value, item.Cell);
        return value;
    }
}
