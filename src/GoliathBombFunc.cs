/*
 * Spawn handler that clears the whole board. OnSpawn pushes a combo command, collects its own
 * cell, then collects every destructible chip without a collect function and records it in the
 * combo list. A second pass collects destructible chips that do have a collect function, without
 * recording them. Setup then gives the command the combo, the origin item and this object. Later,
 * OnApply plays the matching view animation.
 */
using System.Collections.Generic;
using UnityEngine;

// goliath bomb
internal class GoliathBombFunc : ISpawnFunc, IM3CmdBombComboApplier
{
    public void OnSpawn(M3Field field, int cell)
    {
        var funcCmd = new M3CmdBombCombo();
        // Pushed empty and filled by Setup at the end, once the combo list is complete.
        M3CmdQueue.Push(funcCmd);

        var combo = new List<M3CmdItem>();

        // apply to self
        var item = field.Place(cell).Item;

        // The item is read before collecting, so the command keeps the spawn cell's item as it
        // was.
        field.DoCollect(cell);

        // add chips
        for (int i = 0; i < M3Field.Size; i++)
        {
            var place = field.Place(i);
            // Empty, indestructible and collect-function chips are left for the second pass. Plain
            // chips are therefore all collected before any bomb's own collect runs.
            if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy
                || place.Chip.HaveCollectFunc)
                continue;

            combo.Add(place.Item);

            place.DoCollect(field);
        }

        // apply bombs
        for (int i = 0; i < M3Field.Size; i++)
        {
            var place = field.Place(i);
            // Second pass: only destructible chips with their own collect function. They are not
            // added to the combo.
            if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy
                || !place.Chip.HaveCollectFunc)
            {
                continue;
            }

            place.DoCollect(field);
        }

        // setup cmd
        funcCmd.Setup(combo, item, this);
    }

    public int Count(
        M3Field field,
        int cell,
        M3ChipType type,
        M3ChipBonus bonus,
        bool hidden,
        M3TaskType task,
        List<int> valid)
    {
        var res = 0;

        return res;
    }

    public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
    {
        var place = field.Place(item.Cell);
        var chip = place.Chip;
        // If the view still has a chip at the origin, the duration is destroy time plus bullet
        // flight; otherwise it is bullet flight alone. The value is returned to the caller.
        var res = chip != null ? M3Const.DestroyTime + M3Const.BulletFlyTime : M3Const.BulletFlyTime;

        place.OnCollectCmd(field, 0, res);

        field.SpawnFx(M3FieldFx.Goliath, item.Cell);

        // apply bombs
        for (int i = 0; i < M3Field.Size; i++)
        {
            var p = field.Place(i);
            // Cells outside the combo, including bombs handled in the second pass, get no
            // animation or FX here.
            if (!Match3Helper.ComboContainsCell(combo, p.Idx))
                continue;

            // Combo cells start their collect after a delay of BulletFlyTime.
            p.OnCollectCmd(field, M3Const.BulletFlyTime, 0);

            field.SpawnFx(M3FieldFx.BombChip, p.Idx);
        }

        return res;
    }
}
