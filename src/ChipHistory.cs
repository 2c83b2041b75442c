/*
 * Keeps the last few cells a chip rested in or headed for, newest last, plus a separate end cell
 * for the current fall. The newest entry means the target cell while the mover's state is move and
 * the resting cell otherwise, so readers check the mover state; Release tells each non-null
 * recorded cell and the end cell that the chip is being destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class ChipHistory : ChipHelper
{
    protected int historyDepth = 3;
    public List<Cell> list_CellHistory = new List<Cell>();

    public Cell     cellEnd;

    // ============================================================================================================ FUNC PRIV
    Cell GetCellBySteepAgo(int steepBefore)
    {
        // Steps count back from the newest entry: with [A, B, C], 0 gives C, 1 gives B, 2 gives A,
        // and 3 gives null because the list is too short.
        steepBefore++;

        if (list_CellHistory.Count < steepBefore)
            return null;

        Cell cell               = list_CellHistory[list_CellHistory.Count - steepBefore];

        return cell;
    }
    // ============================================================================================================ FUNC GET SET
    public Cell GetCellPrev(int depth) { return GetCellBySteepAgo(depth); }
    public Cell GetCellPrev() { return GetCellPrev(1); }

    public Cell GetCellCur() { return GetCellBySteepAgo(0); }

    public Cell GetCellStay()
    {
        if (selfChip.script_ChipMover.MoveState == ChipMover.MOVE_STATE.move)
            return null;

        return GetCellBySteepAgo(0);
    }
    public void SetCellStay(Cell cell)
    {
        // Only the end cell is cleared on arrival; cells passed on the way leave cellEnd
        // untouched.
        if (cellEnd == cell)
            cellEnd = null;
    }

    public Cell GetCellNext()
    {
        if (selfChip.script_ChipMover.MoveState != ChipMover.MOVE_STATE.move)
            return null;

        return GetCellBySteepAgo(0);
    }
    public void SetCellNext(Cell cell)
    {
        list_CellHistory.Add(cell);

        // Trims the oldest entry so that at most historyDepth (3) cells are kept.
        if (list_CellHistory.Count > historyDepth)
            list_CellHistory.RemoveAt(0);
    }

    public Cell GetCellEnd() { return cellEnd; }
    public void SetCellEnd(Cell cell)
    {
        cellEnd = cell;
    }
    // ============================================================================================================ FUNC
    public void Release()
    {
        CellHistory cellHistory;
        foreach (Cell cell in list_CellHistory)
        {
            if (cell == null)
                continue;

            cellHistory = cell.script_CellHistory;
            cellHistory.SetChipDestroy(selfChip);
        }

        if (cellEnd != null)
        {
            cellHistory = cellEnd.script_CellHistory;
            cellHistory.SetChipDestroy(selfChip);
        }
    }
    // ============================================================================================================ INIT
    protected override void Init_Virtual()
    {
        list_CellHistory.Clear();
        cellEnd = null;
    }
}
