/*
 * Runs an ability that drops sand-clock chips onto the match-3 field and then animates falling
 * stars onto those cells. Apply pushes an M3CmdAbility onto M3CmdQueue and makes it the parent.
 * For each clock it collects the 3x3 area around a cell, then replaces that cell's chip with a
 * SandClock. The level decides how many clocks drop, where they go and how many moves each holds.
 * The chosen cells are stored in _starfallCells in spawn order, and OnApply later reads them by
 * index, so Apply has to run before OnApply.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

internal class AstrologerAbility : IAbilityFunc
{
    /// <summary>
    /// Selects the branch in both DoApply and OnApply. A value outside 1–4 still pushes the command
    /// and clears the list, but spawns no clocks.
    /// </summary>
    private readonly int _level;
    /// <summary>
    /// Cells that received a clock during the last Apply, in spawn order; for levels 1–4, index 0
    /// is the tapped cell. OnApply's delayed lambdas read the list only when their tweens fire, so
    /// its contents at that moment are what count.
    /// </summary>
    private List<int> _starfallCells = new List<int>();

    public AstrologerAbility(int level)
    {
        _level = level;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        // places is not used; the whole effect works from the field and the tapped cell.
        DoApply(field, cell);
    }

    private void DoApply(M3Field field, int cell)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>(new M3CmdAbility());
        M3CmdQueue.PushParent(cmd);

        // Cleared on each use so that indices 1 and up in OnApply refer to this activation's
        // clocks, not an earlier one's.
        _starfallCells.Clear();

        // Clocks per level: 1 → one; 2 → three, all 1 move; 3 → one 5-move plus two 1-move; 4 →
        // one 5-move, two 2-move and two 1-move. Only the first goes on the tapped cell and is
        // flagged main; the rest go to cells picked by GetRandomSpawnPlace.
        if (_level == 1)
        {
            //из первой звезды вылетает песочных часов к которым применян эффект 3 на 3
            SpawnClock(cell, field, cmd, true, 1);
        }
        else if (_level == 2)
        {
            //из первой звезды вылетает песочных часов к которым применян эффект 3 на 3
            SpawnClock(cell, field, cmd, true, 1);
            //из второй звезды вылетает песочных часов к которым применян эффект 3 на 3
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
            //и одна на любую клетку.
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
        }
        else if (_level == 3)
        {
            //Вылетает одна часов 5 ходов также 3 на 3.
            SpawnClock(cell, field, cmd, true, 5);
            //И две часов 1 ход 3 на 3 в рандомные клетки
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
        }
        else if (_level == 4)
        {
            //В первой звезде мы видим Песочные часы на 5 ходов
            SpawnClock(cell, field, cmd, true, 5);
            //а в остальных по две
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 2);
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 2);
            //и одна в 1 ход.
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
            SpawnClock(GetRandomSpawnPlace(field), field, cmd, false, 1);
        }
    }

    /// <summary>
    /// Picks a cell holding a colour chip with no bonus. It tries random indices first, then falls
    /// back to a scan from index 0 that takes the first match. If the whole field has no such chip,
    /// the last random index is returned without being checked.
    /// </summary>
    private int GetRandomSpawnPlace(M3Field field)
    {
        var index = Random.Range(0, M3Field.Size);

        var count = 0;
        var found = false;
        // Each pass checks the current index and then rolls a new one. So 30 indices are checked,
        // and the 30th roll is left unchecked when the loop ends.
        while (count < 30)
        {
            var p = field.Place(index);
            if (p.Chip.IsColor && p.Chip.Bonus == M3ChipBonus.None)
            {
                found = true;
                break;
            }

            index = Random.Range(0, M3Field.Size);
            count++;
        }

        if (!found)
        {
            for (var i = 0; i < M3Field.Size; i++)
            {
                var p = field.Place(i);
                if (p.Chip.IsColor && p.Chip.Bonus == M3ChipBonus.None)
                {
                    index = i;
                    break;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Drops one clock at cell and registers its collected items on the shared command. moves
    /// becomes CurParam1 while Param1 is fixed at 5, so a level-1 clock gets CurParam1 = 1, Param1
    /// = 5, and the level-3/4 main clock gets 5 and 5.
    /// </summary>
    private void SpawnClock(int cell, M3Field field, M3CmdAbility cmd, bool main, int moves)
    {
        // Recorded first, so the order of _starfallCells matches the call order that OnApply's
        // indices rely on.
        _starfallCells.Add(cell);

        var area = Match3Helper.GetArea(field, cell, 3, 3);
        var items = new List<M3CmdItem>(); //for sort
        for (var i = 0; i < area.Count; i++)
        {
            var p = area[i];
            var chip = p.Chip;
            if (chip.CanBeDestroy && !chip.HaveCollectFunc)
            {
                items.Add(p.Item);
                p.DoCollect(field);
            }
        }

        // Second pass collects destroyable chips that have their own collect function, after all
        // the plain ones. These chips are not added to items, so they are absent from the
        // command's item list.
        for (var i = 0; i < area.Count; i++)
        {
            var p = area[i];
            var chip = p.Chip;
            if (chip.CanBeDestroy && chip.HaveCollectFunc)
            {
                p.DoCollect(field);
            }
        }

        // The main clock calls Setup with the centre item; every later clock only adds a combo.
        // Each level spawns its main clock first, so Setup runs before any AddCombo on this
        // command.
        if (main)
        {
            cmd.Setup(this, field.Place(cell).Item, items, true, true, 0f);
        }
        else
        {
            cmd.AddCombo(items);
        }

        // The centre chip is replaced only after the area was collected, so this clock is not
        // collected by its own blast. A later clock whose 3x3 area covers this cell tests the new
        // chip like any other.
        var place = field.Place(cell);
        place.Chip = new M3Chip();
        place.Chip.Type = M3ChipType.SandClock;
        place.Chip.Bonus = M3ChipBonus.None;
        place.Chip.CurParam1 = moves;
        place.Chip.Param1 = 5;
        place.Chip.OnSpawn(field, cell, true);

        place.Chip.LastDropTime = Helper.LocalTimeStampMs;

        var step = new M3CmdMoveStep(place.Chip, cell);
        cmd.AddSpawn(step, cell);
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        var count = 0;

        return count;
    }

    /// <summary>
    /// Scores every bonus-free, destroyable colour chip with the int-cell Count overload and keeps
    /// the highest. The &gt;= comparison hands a tie to the later index, and cell stays -1 when no
    /// chip qualifies.
    /// </summary>
    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        cell = -1;
        int count = 0;

        for (var index = 0; index < M3Field.Size; index++)
        {
            var place = field.Place(index);
            var chip = place.Chip;
            if (chip.Bonus != M3ChipBonus.None || !chip.IsColor || !chip.CanBeDestroy)
                continue;

            var scount = Count(field, index, type, bonus, hidden, task, valid);
            if (scount >= count)
            {
                count = scount;
                cell = index;
            }

            // Collect counts are cleared after each candidate, before the next one is scored.
            field.ClearCollectCount();
        }

        return count;
    }

    /// <summary>
    /// Schedules the star effects and returns the time until the last one lands. With a character
    /// present, the first star fires after AbilityDelay and each further wave 0.2 s later. For a
    /// delay of 0.5, level 4 fires at 0.5, 0.7 and 0.9 and returns 0.9 + StarfallFlyTime.
    /// </summary>
    public float OnApply(M3FieldView field, int cell)
    {
        var pers = GameContext.Pers;
        var t = 0f;
        if (pers != null)
        {
            t = pers.AbilityDelay(_level - 1);
            var pivot = pers.AbilityPivot.position + Vector3.up * 2;
            new TweenWait(t, () => RunFx(field, cell, pivot)).DoAlive();
            if (_level == 2)
            {
                t += 0.2f;
                // Indices 1 and 2 are the second and third clocks from DoApply, fired together in
                // one wave.
                new TweenWait(t, () => RunFx(field, _starfallCells[1], pivot)).DoAlive();
                new TweenWait(t, () => RunFx(field, _starfallCells[2], pivot)).DoAlive();
            }
            else if (_level == 3)
            {
                t += 0.2f;
                new TweenWait(t, () => RunFx(field, _starfallCells[1], pivot)).DoAlive();
                new TweenWait(t, () => RunFx(field, _starfallCells[2], pivot)).DoAlive();
            }
            else if (_level == 4)
            {
                t += 0.2f;
                new TweenWait(t, () => RunFx(field, _starfallCells[1], pivot)).DoAlive();
                new TweenWait(t, () => RunFx(field, _starfallCells[2], pivot)).DoAlive();
                // Level 4 has five clocks, so a second wave covers indices 3 and 4.
                t += 0.2f;
                new TweenWait(t, () => RunFx(field, _starfallCells[3], pivot)).DoAlive();
                new TweenWait(t, () => RunFx(field, _starfallCells[4], pivot)).DoAlive();
            }

            pers.PlayAbility(_level - 1);
        }
        else
        {
            // Without a character, only the tapped cell gets a star, whatever the level. It starts
            // at once from a point one unit up and left of the task target. The returned time
            // grows with the distance d from the mana target to the cell: StarfallFlyTime × d,
            // plus StarfallFlyTime again on return.
            new TweenWait(0f, () => RunFx(field, cell, field.GetTaskFlyTarget().position + Vector3.up + Vector3.left))
                .DoAlive();

            var d = (field.GetManaFlyTarget().position - field.Place(cell).Cell.Self.position).magnitude;
            t += M3Const.StarfallFlyTime * d;
        }

        return t + M3Const.StarfallFlyTime;
    }

    /// <summary>
    /// Moves an AstrologerStarfall effect from pivot to the cell over StarfallFlyTime; the area
    /// flash and the hit sound are passed StarfallFlyTime too. If no starfall effect is available,
    /// the flash and sound still play.
    /// </summary>
    private void RunFx(M3FieldView field, int cell, Vector3 pivot)
    {
        var fx = field.GetFx(M3FieldFx.AstrologerStarfall);
        if (fx != null)
        {
            fx.Self.position = pivot;

            new TweenMoveTo(M3Const.StarfallFlyTime, fx.Self, field.Place(cell).Cell.Self).DoAlive();
            fx.Run();
        }

        field.SpawnFx(M3FieldFx.AreaBombWhite, cell, M3Const.StarfallFlyTime, false);

        var pers = GameContext.Pers;
        if (pers != null)
        {
            AudioManager.Instance.PlaySound(pers.HitSound, false, M3Const.StarfallFlyTime);
        }
    }

    /// <summary>
    /// No extra wait is needed after the ability.
    /// </summary>
    public float OnFinish(M3FieldView field, int cell)
    {
        return 0f;
    }
}
