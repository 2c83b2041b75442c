// horizontal line bomb
using System.Collections.Generic;

/// <summary>
/// Collect handler for a horizontal line bomb. It sweeps east and west through LineBombFunc.
/// </summary>
internal class HorBombFunc : ICollectFunc, IM3CmdBombComboApplier
{
    public bool OnCollect(M3Field field, int cell)
    {
        LineBombFunc.GenerateFuncCmd(field, cell, M3Field.DirE, M3Field.DirW, this);
        return false;
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus,
        bool hidden, M3TaskType task, List<int> valid)
    {
        return LineBombFunc.Count(field, cell, type, bonus, M3Field.DirE, M3Field.DirW, 
            hidden, task, valid);
    }

    public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
    {
        var t = LineBombFunc.ApplyCmd(field, item.Cell, combo, M3Field.DirE, M3Field.DirW);
        // Plays the bomb chip's own collect with no delay and a duration equal to the row
        // animation's return value.
        field.Place(item.Cell).Chip.OnCollectChipCmd(0, t, item.Cell);
        return t;
    }
}
