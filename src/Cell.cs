using System.Collections.Generic;
using UnityEngine;


internal class Cell : ObjectPoolItemList
{
    public enum CELL_TYPE
    {
        free,           //свободная клетка
        respound,       //генераторная клетка
        locked,         //заблокированная клетка
        transparent,    //клетка без фишки
        moved           // Клетка в которой лежит фишка, во все аспекты должен быть равна этой фишке, можно будет удалить, когда фишки будут состоять из клеток
    }


    public CELL_TYPE cellType;
    public CellHistory script_CellHistory;

    public int cellX;
    public int cellY;

    public int CellX { get { return cellX; } }
    public int CellY { get { return cellY; } }




    private void Awake()
    {
        // Each cell owns its history component. It is created here, before Init binds it.
        script_CellHistory = gameObject.AddComponent<CellHistory>();
        _transform = transform;
    }


    public virtual Chip SteepUpdate(float iterationDeltaTime, ref bool isSteepUpdate)
    {
        return script_CellHistory.GetChipCur();
    }


    /// <summary>
    /// Установка параметров клетки (вызывается инициалищатором клеток при создании клетки)
    /// </summary>
    /// <param name="_cellX"></param>
    /// <param name="_cellY"></param>
    public void Init(int _cellX, int _cellY)
    {
        // The history is bound before the coordinates are set, so its Init_Virtual sees the old
        // cellX/cellY.
        script_CellHistory.Init(this);

        cellX = _cellX;
        cellY = _cellY;
    }

    #region Interface M3
    public M3Place Place
    {
        get
        {
            // cellY is flipped into a row index: cellY 0 maps to row Height − 1.
            return GameWnd.Field.Field.Place(cellX + (M3Field.Height - cellY - 1) * M3Field.Width);
        }
    }
    /// <summary>
    /// копирование нужных данных из другой клетки
    /// </summary>
    /// <param name="cell"></param>
    public void CopyFrom(Cell cell)
    {
        // Replaces this cell's history with a copy of the other list's entries and takes over its
        // lock.
        script_CellHistory.list_ChipHistory.Clear();
        script_CellHistory.list_ChipHistory.AddRange(cell.script_CellHistory.list_ChipHistory);
        script_CellHistory.chipLock = cell.script_CellHistory.chipLock;
    }
    /// <summary>
    /// очистка данных о клетке
    /// </summary>
    public void Clear()
    {
        script_CellHistory.list_ChipHistory.Clear();
        script_CellHistory.chipLock = null;
    }
    #endregion
}
