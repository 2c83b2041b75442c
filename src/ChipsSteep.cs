using UnityEngine;

/// <summary>
/// Where a resting chip falls: straight down through the free cells below it.
/// </summary>
class ChipsSteep : MonoBehaviour
{
    public static ChipsSteep instance;

    // ============================================================================================================ FUNC PRIV
    bool IsFree(Cell cell)
    {
        if (cell == null)
            return false;
        if (cell.cellType == Cell.CELL_TYPE.transparent || cell.cellType == Cell.CELL_TYPE.locked)
            return false;

        return cell.script_CellHistory.GetChipCur() == null && cell.script_CellHistory.GetChipLock() == null;
    }
    // ============================================================================================================ FUNC
    /// <summary>
    /// The cell below cellStay when it is free, else null; cellEnd is the lowest free cell of that
    /// run, where the fall ends.
    /// </summary>
    public Cell GetCellNext(Chip chip, Cell cellStay, out Cell cellEnd)
    {
        Cell cellNext           = CellsController.instance.GetCell(cellStay, 0, -1);

        cellEnd                 = null;
        for (Cell cell = cellNext; IsFree(cell); cell = CellsController.instance.GetCell(cell, 0, -1))
            cellEnd             = cell;

        return cellEnd != null ? cellNext : null;
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
}
