using UnityEngine;

internal class CellRespound : Cell
{
    /// <summary>
    /// Находит фишку для генерации
    /// </summary>
    /// <returns></returns>
    Chip GetChip()
    {
        //если на сгенераторной клетке стоит фишка, то нам ничего не надо делать
        if (script_CellHistory.GetChipCur() != null)
        {
            // An occupied generator produces nothing.
            return null;
        }

        //если над сгенераторной клеткой ничего нет, выходим
        Cell cell_Top = CellsController.instance.GetCell(this, 0, -1);
        if (cell_Top == null)
        {
            return null;
        }

        return null;
    }


    /// <summary>
    /// Обновление при столкновениях
    /// </summary>
    /// <param name="iterationDeltaTime"></param>
    /// <returns></returns>
    public override Chip SteepUpdate(float iterationDeltaTime, ref bool isSteepUpdate)
    {
        Chip chip = GetChip();
        if (chip == null)
        {
            return base.SteepUpdate(iterationDeltaTime, ref isSteepUpdate);
        }
        else
        {
            // When a chip is produced, the flag is raised and that chip is returned instead of the
            // history's.
            isSteepUpdate = true;
            return chip;
        }
    }
}
