/*
 * Queues one ability command that clears lines running from each board edge in toward a 3x3 block
 * around the chosen cell, then clears the block itself. Its view collection is timed so that every
 * line finishes together before the block goes. A waiter then runs a BigfootAbility3 step on the
 * same cell. On the view side the animation plays, and after its delay the effect spawns with the
 * arms hidden for lines skipped near an edge. _fx is assigned by RunFx and read only in the second
 * step's spawn callback, so that effect must already exist when the callback fires.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BigfootAbility4 : IAbilityFunc
{
    /// <summary>
    /// Effect spawned by RunFx and shared with the spawn callback set in OnSecondStep.
    /// </summary>
    M3FieldFxBigfoot4 _fx;

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>();
        M3CmdQueue.PushParent(cmd);

        var items = new List<M3CmdItem>();
        // The list given to Setup stays empty, because the variable is reassigned before each
        // AddLine, so every line and the block become separate combos added afterward.
        cmd.Setup(this, places[cell].Item, items, true, true, 1.8f / 14f);

        // Column and row of the cell, from its row-major index.
        var x = cell % M3Field.Width;
        var y = cell / M3Field.Width;

        // The block spans rows y-1 to y+1, so lines from the top edge need y > 1 to leave at least
        // row 0 above it. The limit y - 2 is the offset from row 0 to the row just above the
        // block: y = 4 gives 2, which is row 2, next to block row 3.
        if (y > 1)
        {
            // Side columns are added only when they lie on the board, so an edge cell gets two
            // lines here instead of three.
            if (x > 0)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, x - 1, M3Field.DirS, items, y - 2, true);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            LineBombFunc.AddLine(field, x, M3Field.DirS, items, y - 2, true);
            cmd.AddCombo(items);

            if (x < M3Field.Width - 1)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, x + 1, M3Field.DirS, items, y - 2, true);
                cmd.AddCombo(items);
            }
        }

        // Seen from the bottom row, the row just below the block is y + 2, so the offset is Height
        // - 1 - (y + 2) = Height - y - 3. The start cell x + (Height - 1) * Width is the bottom
        // cell of the column.
        if (y < M3Field.Height - 2)
        {
            if (x > 0)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, x - 1 + (M3Field.Height - 1) * M3Field.Width, M3Field.DirN, items,
                    M3Field.Height - y - 3, true);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            LineBombFunc.AddLine(field, x + (M3Field.Height - 1) * M3Field.Width, M3Field.DirN, items,
                M3Field.Height - y - 3, true);
            cmd.AddCombo(items);

            if (x < M3Field.Width - 1)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, x + 1 + (M3Field.Height - 1) * M3Field.Width, M3Field.DirN, items,
                    M3Field.Height - y - 3, true);
                cmd.AddCombo(items);
            }
        }

        // Same scheme on the rows: horizontal lines start at column 0 heading east with offset x -
        // 2, and only when x > 1 leaves a column left of the block.
        if (x > 1)
        {
            if (y > 0)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, (y - 1) * M3Field.Width, M3Field.DirE, items, x - 2, true);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            LineBombFunc.AddLine(field, y * M3Field.Width, M3Field.DirE, items, x - 2, true);
            cmd.AddCombo(items);

            if (y < M3Field.Height - 1)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, (y + 1) * M3Field.Width, M3Field.DirE, items, x - 2, true);
                cmd.AddCombo(items);
            }
        }

        // Start cells Width - 1 + row * Width are the rightmost cells, and offset Width - x - 3
        // reaches column x + 2, just right of the block.
        if (x < M3Field.Width - 2)
        {
            if (y > 0)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, M3Field.Width - 1 + (y - 1) * M3Field.Width, M3Field.DirW, items,
                    M3Field.Width - x - 3, true);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            LineBombFunc.AddLine(field, M3Field.Width - 1 + y * M3Field.Width, M3Field.DirW, items,
                M3Field.Width - x - 3, true);
            cmd.AddCombo(items);

            if (y < M3Field.Height - 1)
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, M3Field.Width - 1 + (y + 1) * M3Field.Width, M3Field.DirW, items,
                    M3Field.Width - x - 3, true);
                cmd.AddCombo(items);
            }
        }

        items = new List<M3CmdItem>();
        // Plain chips are collected first and become the block combo. Chips with a collect
        // function are collected in a second pass and are not listed, so they get no timed view
        // step here.
        var area = Match3Helper.GetArea(field, cell, 3, 3);
        for (int i = 0; i < area.Count; i++)
        {
            var p = area[i];
            var chip = p.Chip;
            if (chip.CanBeDestroy && !chip.HaveCollectFunc)
            {
                items.Add(p.Item);
                p.DoCollect(field);
            }
        }

        for (int i = 0; i < area.Count; i++)
        {
            var p = area[i];
            var chip = p.Chip;
            if (chip.CanBeDestroy && chip.HaveCollectFunc)
            {
                p.DoCollect(field);
            }
        }

        cmd.AddCombo(items);

        // Every combo but the last is a line, and the last is the block. Line items are delayed by
        // speed * (maxCount - l.Count + j), so all lines end together: with maxCount 5, a 3-item
        // line uses steps 2, 3 and 4, and a 5-item line uses 0 to 4.
        cmd.SetSpecialApply((f, p, delay, c) =>
        {
            var combos = c.GetCombos();
            var speed = c.GetDestroySpeed();
            var maxCount = 0;
            for (var i = 0; i < combos.Count - 1; i++)
            {
                var l = combos[i];
                if (maxCount < l.Count)
                    maxCount = l.Count;
            }

            for (var i = 0; i < combos.Count - 1; i++)
            {
                var l = combos[i];
                for (var j = 0; j < l.Count; j++)
                {
                    var v = p[l[j].Cell];
                    v.OnCollectCmd(f, delay + speed * (maxCount - l.Count + j), 0f);
                    M3Cmd.UnlockUid(l[j].Uid);
                }
            }

            // The block collects one step after the longest line ends, at delay + speed *
            // maxCount. With a single combo, neither the line loops nor this block runs.
            if (combos.Count > 1)
            {
                var i = combos.Count - 1;
                var ll = combos[i];
                for (var j = 0; j < ll.Count; j++)
                {
                    var v = p[ll[j].Cell];
                    v.OnCollectCmd(f, delay + speed * maxCount, 0f);
                    M3Cmd.UnlockUid(ll[j].Uid);
                }
            }
        });
        
        // Second step queued for after this command, on the same cell.
        field.AddWaiter(OnSecondStep, null, cell);
    }

    void OnSecondStep(M3Field field, M3Place[] places, int cell)
    {
        // Runs a BigfootAbility3 built with false on the same cell, then hooks its spawn so the
        // effect held in _fx plays its second stage.
        var aa3 = new BigfootAbility3(false);
        aa3.Apply(field, places, cell);
        aa3.SetOnSpawnFx((f, i) =>
        {
            _fx.RunSecondStep();
        });
    }

    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
        M3TaskType task, List<int> valid)
    {
        cell = -1;
        return 0;
    }

    public float OnApply(M3FieldView field, int cell)
    {
        var pv = GameContext.Pers;
        var t = 0f;
        if (pv != null)
        {
            pv.PlayAbility(3);
            t = pv.AbilityDelay(3);
        }

        // The effect spawns after the animation delay, and the returned time adds 0.6 to that
        // delay.
        new TweenWait(t, () => { RunFx(field, cell); }).DoAlive();

        return t + 0.6f;
    }

    void RunFx(M3FieldView field, int cell)
    {
        _fx = (M3FieldFxBigfoot4) field.SpawnFx(M3FieldFx.BigfootAbility4, cell, -1);

        var x = cell % M3Field.Width;
        var y = cell / M3Field.Width;
        // Each Hide call matches a branch Apply skipped: y <= 1 has no top lines, y >= Height - 2
        // no bottom lines, x <= 1 no left lines and x >= Width - 2 no right lines.
        if (y <= 1)
        {
            _fx.HideTop();
        }

        if (y >= M3Field.Height - 2)
        {
            _fx.HideBottom();
        }

        if (x <= 1)
        {
            _fx.HideLeft();
        }

        if (x >= M3Field.Width - 2)
        {
            _fx.HideRight();
        }
    }

    public float OnFinish(M3FieldView field, int cell)
    {
        return 0f;
    }
}
