using UnityEngine;

/// <summary>
/// The old engine's cells by coordinates: x from the left, y from the bottom row up; row
/// M3Field.Height, above the field, holds the spawn cells.
/// </summary>
class CellsController : MonoBehaviour
{
    public static CellsController instance;

    Cell[,]                 cells;

    // ============================================================================================================ FUNC
    public Cell GetCell(int x, int y)
    {
        if (cells == null || x < 0 || y < 0 || x >= cells.GetLength(0) || y >= cells.GetLength(1))
            return null;

        return cells[x, y];
    }
    public Cell GetCell(Cell cell, int dX, int dY)
    {
        return GetCell(cell.CellX + dX, cell.CellY + dY);
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Lays the cells out cellSize + cellShift apart, made once and reused on every later Init, and
    /// ties each to the field's cell of its place; a space holds no chip.
    /// </summary>
    public void Init()
    {
        if (cells == null)
            cells = new Cell[M3Field.Width, M3Field.Height + 1];

        for (int y = 0; y <= M3Field.Height; y++)
        {
            for (int x = 0; x < M3Field.Width; x++)
            {
                Cell cell = cells[x, y];
                if (cell == null)
                {
                    GameObject obj = new GameObject("cell_" + x + "_" + y);
                    obj.transform.SetParent(transform, false);
                    cell = y == M3Field.Height ? obj.AddComponent<CellRespound>() : obj.AddComponent<Cell>();
                    cells[x, y] = cell;
                }

                cell._transform.localPosition = new Vector3
                (
                    x * (ConstCells.cellSize.x + ConstCells.cellShift.x),
                    y * (ConstCells.cellSize.y + ConstCells.cellShift.y),
                    0f
                );
                cell.Init(x, y);
                cell.Clear();

                if (y == M3Field.Height)
                {
                    cell.cellType = Cell.CELL_TYPE.respound;
                    continue;
                }

                M3Cell cellData = cell.Place.CellData;
                cell.cellType = cellData.IsSpace ? Cell.CELL_TYPE.transparent : Cell.CELL_TYPE.free;
                cellData.DdCell = cell;
            }
        }
    }
}
