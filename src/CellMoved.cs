/// <summary>
/// A cell that stores next-cell coordinates and resolves them through CellsController on the first
/// read of NextCell, caching the result. A null result is looked up again on each later read.
/// </summary>
internal class CellMoved : Cell
{
    private Cell nextCell;

    private int next_x;
    private int next_y;

    public Cell NextCell
    {
        get
        {
            if (nextCell == null)
            {
                nextCell = CellsController.instance.GetCell(this, next_x, next_y);
            }
            return nextCell;
        }
    }

    public void SetNextCell(int _x, int _y)
    {
        next_x = _x;
        next_y = _y;
    }
}
