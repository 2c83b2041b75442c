/*
 * Holds a chip's swipe mode and starts swaps between two cells, which the mover then carries out
 * at swap speed.
 */
using UnityEngine;

class ChipSwipe : ChipHelper
{
    public enum SWIPE_DEPENDENCY
    {
        master,
        slave,
    }

    private SwipeState _state;

    public SwipeState           SwipeState { get { return _state; } set { _state = value; } }
    // ============================================================================================================ FUNC
    public void SwipeStop()
    {
        _state = SwipeState.None;
    }
    // ============================================================================================================ FUNC
    public void SwipeStart(Cell cellFrom, Cell cellTo, SwipeState mode)
    {
        Chip chipFrom = selfChip;

        Chip chipTo = cellTo.script_CellHistory.GetChipCur();
        // If the target cell has no chip yet, the same call is handed to a TweenWait of 0.05 and
        // this call does nothing more.
        if (chipTo == null)
        {
            (new TweenWait(0.05f, () =>
            {
                SwipeStart(cellFrom, cellTo, mode);
            })).DoAlive();
            return;
        }

        // Both chips get the mode before they leave their cells, then each moves to the other's
        // cell with that cell as its end, and the field is stepped at once.
        chipFrom.script_ChipSwipe.SwipeState = mode;
        chipTo.script_ChipSwipe.SwipeState = mode;

        cellFrom.script_CellHistory.SetChipRelease(chipFrom);
        cellTo.script_CellHistory.SetChipRelease(chipTo);

        chipFrom.script_ChipMover.MoveToNext(cellTo, cellTo);
        chipTo.script_ChipMover.MoveToNext(cellFrom, cellFrom);

        Field.instance.SteepUpdate();
    }
    public void MoveTo(Cell cellFrom, Cell cellTo, SwipeState mode)
    {
        Chip chipFrom           = selfChip;

        chipFrom.script_ChipSwipe.SwipeState = mode;

        cellFrom.script_CellHistory.SetChipRelease(chipFrom);
        chipFrom.script_ChipMover.MoveToNext(cellTo, cellTo);
    }
}
