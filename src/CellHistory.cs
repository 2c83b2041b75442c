using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the last three frames of which chip occupied the cell. A null entry means the cell was
/// released.
/// </summary>
internal class CellHistory : CellHelper
{
    protected const int historyDepth = 3;
    public Chip chipLock;



    /// <summary>
    /// Находит в хранилище фишку, которая была steepBefore шагов назад
    /// </summary>
    /// <param name="steepBefore"></param>
    /// <returns></returns>
    Chip GetChipBySteepAgo(int steepBefore)
    {
        // Step 0 is the newest entry. With entries [A, B, C], step 1 gives B. Returns null when
        // there are fewer entries than steps + 1.
        steepBefore += 1; //сдиг для перевода запроса на использование в индекс хранилища

        // SetChipMove and SetChipRelease trim the list to three entries, so after them any depth
        // of 3 or more gives null.
        if (list_ChipHistory.Count < steepBefore)
        {
            return null;
        }
        else
        {
            return list_ChipHistory[list_ChipHistory.Count - steepBefore];
        }
    }

    /// <summary>
    /// возвращает фишку-владельца клетки на прошлом кадре
    /// </summary>
    /// <returns></returns>
    public Chip GetChipPrev()
    {
        return GetChipPrev(1);
    }

    public Chip GetChipPrev(int depth)
    {
        return GetChipBySteepAgo(depth);
    }

    /// <summary>
    /// возвращает фишку-владельца клетки в данный момент
    /// </summary>
    /// <returns></returns>
    public Chip GetChipCur()
    {
        return GetChipBySteepAgo(0);
    }

    /// <summary>
    /// возвращает залоченную фишку
    /// </summary>
    /// <returns></returns>
    public Chip GetChipLock()
    {
        return chipLock;
    }

    /// <summary>
    /// Устанавиливает фишку, котоаря сейчас находится на клетке (вызыватеся на каждом обновлении (jumpUpdate) для отметки кадра)
    /// </summary>
    /// <param name="chip"></param>
    public void SetChipLock(Chip chip)
    {
        //если фишка убита уже этим кадром, то в клетку её устанавливать не надо
        Cell chipCell = chip.script_ChipHistory.GetCellEnd();
        // The chip is locked only if its history ends on this cell.
        if (chipCell == selfCell)
        {
            chipLock = chip;
        }
    }

    /// <summary>
    /// устанавливает фишку, котоаря двигается на клетке
    /// </summary>
    /// <param name="chip"></param>
    public void SetChipMove(Chip chip)
    {
        SetChipLock(chip);

        //если еще хранилище пустое или прошлую фишку переписали на другую
        if ((list_ChipHistory.Count == 0) || (GetChipCur() != null))
        {
            list_ChipHistory.Add(chip);
        }
        else
        {
            list_ChipHistory[list_ChipHistory.Count - 1] = chip;
        }

        //ограничиваем историю
        if (list_ChipHistory.Count > historyDepth)
        {
            list_ChipHistory.RemoveAt(0);
        }
    }

    /// <summary>
    /// Вызывается, когда фишка отлипает от клетки
    /// </summary>
    /// <param name="chip"></param>
    public void SetChipRelease(Chip chip)
    {
        if (chip == chipLock)
        {
            chipLock = null;
        }

        // Release always records an empty frame, even for a chip that was not locked.
        list_ChipHistory.Add(null);

        //ограничиваем историю
        if (list_ChipHistory.Count > historyDepth)
        {
            list_ChipHistory.RemoveAt(0);
        }
    }
    public void SetChipDestroy(Chip chip)
    {
        // Every frame of the destroyed chip is nulled. The list length stays the same, so the
        // steps back are kept.
        for (int i = 0; i < list_ChipHistory.Count; i++)
        {
            if (list_ChipHistory[i] == chip)
            {
                list_ChipHistory[i] = null;
            }
        }
        if (chipLock == chip)
        {
            chipLock = null;
        }
    }

    /// <summary>
    /// Чистит историю фишек
    /// </summary>
    public void Clear()
    {
        // Leaves chipLock as it is.
        list_ChipHistory.Clear();
    }

    /// <summary>
    /// Хранит историю последних кадров фишек, что проходили через клетку
    /// </summary>
    public List<Chip> list_ChipHistory = new List<Chip>();
}
