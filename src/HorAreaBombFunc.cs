/*
 * Spawn bomb that clears three horizontal rows: the row it sits in and the rows directly above and
 * below. OnSpawn collects itself and then its north and south neighbours if they are plain. It
 * sweeps the three rows with LineBombFunc.AddLine, then triggers north or south neighbours that
 * carry their own collect function. Count and OnApply apply the same three-row pattern to
 * LineBombFunc.Count and LineBombFunc.ApplyCmd.
 */
using System.Collections.Generic;

// horizontal area bomb
internal class HorAreaBombFunc : ISpawnFunc, IM3CmdBombComboApplier
{
    public void OnSpawn(M3Field field, int cell)
    {
        var funcCmd = new M3CmdBombCombo();
        M3CmdQueue.Push(funcCmd);

        var combo = new List<M3CmdItem>();
        var p = field.Place(cell);
        var item = p.Item;
        combo.Add(item);
        p.DoCollect(field);

        // neighbours
        if (cell - M3Field.Width >= 0)
        {
            // The guard cell - Width >= 0 means the cell is not in the top row. Cell 3 on a board
            // wider than 3 columns has no row above.
            var pt = p.Neighbours[M3Field.DirN];
            if (pt.Chip.CanBeDestroy && !pt.Chip.HaveCollectFunc)
            {
                combo.Add(pt.Item);
                pt.DoCollect(field);
            }
        }

        if (cell + M3Field.Width < M3Field.Size)
        {
            // The guard cell + Width < Size means the cell is not in the bottom row, so a south
            // neighbour exists.
            var pt = p.Neighbours[M3Field.DirS];
            if (pt.Chip.CanBeDestroy && !pt.Chip.HaveCollectFunc)
            {
                combo.Add(pt.Item);
                pt.DoCollect(field);
            }
        }
        
        // lines
        if (cell - M3Field.Width >= 0)
            LineBombFunc.AddLine(field, cell - M3Field.Width, M3Field.DirE, M3Field.DirW, combo);
        // AddLine skips its starting cell. That is why the north and south neighbours, which start
        // the outer rows, are collected separately above.
        LineBombFunc.AddLine(field, cell, M3Field.DirE, M3Field.DirW, combo);
        if (cell + M3Field.Width < M3Field.Size)
            LineBombFunc.AddLine(field, cell + M3Field.Width, M3Field.DirE, M3Field.DirW, combo);

        // kill bombs
        if (cell - M3Field.Width >= 0)
        {
            // North and south neighbours with a collect function are triggered only after all
            // three rows are collected, and they are not recorded in the combo.
            var pt = p.Neighbours[M3Field.DirN];
            if (!pt.Chip.IsEmpty && pt.Chip.CanBeDestroy && pt.Chip.HaveCollectFunc)
            {
                pt.DoCollect(field);
            }
        }

        if (cell + M3Field.Width < M3Field.Size)
        {
            var pt = p.Neighbours[M3Field.DirS];
            if (!pt.Chip.IsEmpty && pt.Chip.CanBeDestroy && pt.Chip.HaveCollectFunc)
            {
                pt.DoCollect(field);
            }
        }
        
        // setup
        funcCmd.Setup(combo, item, this);
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, 
        bool hidden, M3TaskType task, List<int> valid)
    {
        var res = 0;

        // Sums the per-row counts over whichever of the three rows exist on the board.
        if (cell - M3Field.Width >= 0)
        {
            res += LineBombFunc.Count(field, cell - M3Field.Width, type, bonus, M3Field.DirE, M3Field.DirW, 
                hidden, task, valid);
        }

        res += LineBombFunc.Count(field, cell, type, bonus, M3Field.DirE, M3Field.DirW,
            hidden, task, valid);
        
        if (cell + M3Field.Width < M3Field.Size)
        {
            res += LineBombFunc.Count(field, cell + M3Field.Width, type, bonus, M3Field.DirE, M3Field.DirW,
                hidden, task, valid);
        }

        return res;
    }

    public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
    {
        if (item.Cell - M3Field.Width >= 0)
            LineBombFunc.ApplyCmd(field, item.Cell - M3Field.Width, combo, 
                M3Field.DirE, M3Field.DirW);
        // The centre row's return value is the duration reported to the caller. The outer rows'
        // values are ignored.
        var res = LineBombFunc.ApplyCmd(field, item.Cell, combo,
            M3Field.DirE, M3Field.DirW);
        if (item.Cell + M3Field.Width < M3Field.Size)
        {
            LineBombFunc.ApplyCmd(field, item.Cell + M3Field.Width, combo, 
                M3Field.DirE, M3Field.DirW);
        }
        
        return res;
    }
}
