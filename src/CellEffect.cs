using UnityEngine;
using System.Collections.Generic;

internal class CellEffect : CellHelper
{
    protected List<Effect> list_LockEffects = new List<Effect>();


    /// <summary>
    /// проверяет, нужно ли добавлять на фишку эффекты
    /// </summary>
    /// <param name="chip"></param>
    /// <returns></returns>
    public bool AddEffectToChip(Chip chip)
    {
        //если фишки нет, выходим
        if (chip == null)
        {
            // Returns true only for a still chip on a non-transparent cell that has at least one
            // lock effect.
            return false;
        }

        //если фишка двигалась по инерции на эту клетку, выходим
        if (chip.script_ChipMover.MoveState == ChipMover.MOVE_STATE.move)
        {
            return false;
        }

        //если клетка прозрачная, выходим
        if (selfCell.cellType == Cell.CELL_TYPE.transparent)
        {
            return false;
        }

        //если на клетке нет ни одного эффекта, выходим
        if (list_LockEffects.Count == 0)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Добавляет на клетку эффект блокировки
    /// </summary>
    /// <param name="effect"></param>
    public void AddEffect(Effect effect)
    {
        //добавляем эффект блокировки в конец списка
        list_LockEffects.Add(effect);


        // The result of the check is not used here.
        Chip chip = selfCell.script_CellHistory.GetChipCur();

        //проверяем, нужно ли добавлять эффект на фишку
        AddEffectToChip(chip);
    }


    /// <summary>
    /// Удаление эффекта блокировки с клетки (вызывается после уничтожения фишки)
    /// </summary>
    /// <param name="effect"></param>
    public void RemoveEffect(Effect effect)
    {
        //удаляем эффект из списка
        list_LockEffects.Remove(effect);

        // The current chip may be null. It is passed on as is.
        Chip chip = selfCell.script_CellHistory.GetChipCur();

        // List.Remove drops only the first matching effect.
        effect.CompleteEffectProcessing(chip, selfCell);
    }

    /// <summary>
    /// Очищает список эффектов
    /// </summary>
    public void Clear()
    {
        list_LockEffects.Clear();
    }
}
