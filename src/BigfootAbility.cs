/*
 * Runs a row-clearing ability on the match-3 field and plays its effects. At levels 1 and 2, Apply
 * clears the tapped cell's row, and level 2 also clears the rows directly above and below, each
 * through LineBombFunc. Level 3 goes to DoApply3, which clears the 3x3 block round the cell and
 * sends lines out of it north, south, west and east. Every group is recorded on one M3CmdAbility
 * pushed as parent on M3CmdQueue: the first group through Setup, later ones through AddCombo.
 * Count rates rows for an automatic use, and OnApply with RunFx shows the effect for the level.
 */
using System.Collections.Generic;
using UnityEngine.Events;

internal class BigfootAbility : IAbilityFunc
{
    /// <summary>
    /// Level 3 sends Apply to DoApply3; RunFx and Count also branch on this value, and PlayAbility
    /// and AbilityDelay receive _level - 1.
    /// </summary>
    private readonly int _level;

    public BigfootAbility(int level)
    {
        _level = level;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        if (_level == 3)
        {
            DoApply3(field, places, cell);
            return;
        }

        var cmd = M3CmdQueue.Push<M3CmdAbility>(new M3CmdAbility());
        M3CmdQueue.PushParent(cmd);

        var list = new List<M3CmdItem>(); //for sort

        // Snaps the cell to the first cell of its row, so the line runs east and west across the
        // whole row. For example, with Width 8, cell 19 becomes 16.
        cell = cell - cell % M3Field.Width;
        var place = field.Place(cell);
        // The start cell's plain chip is collected first, and its item heads the list. A start
        // chip with its own collect function is collected only after the row line, and its item is
        // not listed.
        if (place.Chip.CanBeDestroy && !place.Chip.HaveCollectFunc)
        {
            var item = place.Item;
            list.Add(item);
            place.DoCollect(field);
        }

        LineBombFunc.AddLine(field, cell, M3Field.DirE, M3Field.DirW, list);

        if (place.Chip.CanBeDestroy && place.Chip.HaveCollectFunc)
        {
            place.DoCollect(field);
        }

        // places is indexed with the snapped row-start cell. The last argument is 1.1 divided by
        // the number of listed items, e.g. 0.1375 for 8 items; it is float division, so an empty
        // list yields infinity rather than an exception.
        cmd.Setup(this, places[cell].Item, list, true, true, 1.1f / list.Count);

        if (_level == 2)
        {
            // cell holds the row start, so subtracting Width gives the start of the row above. A
            // negative result means the tapped row is the top one, and that row is skipped.
            cell -= M3Field.Width;
            if (cell >= 0)
            {
                list = new List<M3CmdItem>(); //for sort
                place = field.Place(cell);
                if (place.Chip.CanBeDestroy && !place.Chip.HaveCollectFunc)
                {
                    var item = place.Item;
                    list.Add(item);
                    place.DoCollect(field);
                }

                LineBombFunc.AddLine(field, cell, M3Field.DirE, M3Field.DirW, list);

                if (place.Chip.CanBeDestroy && place.Chip.HaveCollectFunc)
                {
                    place.DoCollect(field);
                }

                cmd.AddCombo(list);
            }

            // Adding 2 × Width moves from the row above to the row below the tapped row. This
            // works even when the row above was skipped, since cell was still decremented.
            cell += M3Field.Width * 2;
            if (cell < M3Field.Size)
            {
                list = new List<M3CmdItem>(); //for sort
                place = field.Place(cell);
                if (place.Chip.CanBeDestroy && !place.Chip.HaveCollectFunc)
                {
                    var item = place.Item;
                    list.Add(item);
                    place.DoCollect(field);
                }

                LineBombFunc.AddLine(field, cell, M3Field.DirE, M3Field.DirW, list);

                if (place.Chip.CanBeDestroy && place.Chip.HaveCollectFunc)
                {
                    place.DoCollect(field);
                }

                cmd.AddCombo(list);
            }
        }
    }

    /// <summary>
    /// Collects the 3x3 block in the same two passes as the start cell at levels 1–2, then adds up
    /// to twelve line combos, three per side. Each line starts on the block's edge next to the
    /// centre and runs outward. A side is used only when a row or column lies beyond the block, and
    /// its outer two lines are skipped where their column or row is off the field.
    /// </summary>
    private void DoApply3(M3Field field, M3Place[] places, int cell)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>(new M3CmdAbility());
        M3CmdQueue.PushParent(cmd);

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

        for (var i = 0; i < area.Count; i++)
        {
            var p = area[i];
            var chip = p.Chip;
            if (chip.CanBeDestroy && chip.HaveCollectFunc)
            {
                p.DoCollect(field);
            }
        }

        cmd.Setup(this, places[cell].Item, items, true, true, 1.1f / 7);
        cmd.Setup(this, places[cell].Item, items, true, true, 1.1f / 7);

        //N
        var dx = cell % M3Field.Width;
        // With dx above, this splits cell into column and row; with Width 8, cell 19 is column 3,
        // row 2.
        var dy = cell / M3Field.Width;
        // North lines start at row dy - 1, the top row of the block, and need dy > 1 so that row
        // dy - 2 exists beyond it. The same pattern holds for the south side with dy < Height - 2.
        if (dy > 1)
        {
            if (dx > 0)
            {
                items = new List<M3CmdItem>();
                var x = dx - 1;
                var y = dy - 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirN, items, 8, false);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            {
                var x = dx;
                var y = dy - 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirN, items, 8, false);
                cmd.AddCombo(items);
            }

            if (dx < M3Field.Width - 1)
            {
                items = new List<M3CmdItem>();
                var x = dx + 1;
                var y = dy - 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirN, items, 8, false);
                cmd.AddCombo(items);
            }
        }

        //S
        if (dy < M3Field.Height - 2)
        {
            if (dx > 0)
            {
                items = new List<M3CmdItem>();
                var x = dx - 1;
                var y = dy + 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirS, items, 8, false);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            {
                var x = dx;
                var y = dy + 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirS, items, 8, false);
                cmd.AddCombo(items);
            }

            if (dx < M3Field.Width - 1)
            {
                items = new List<M3CmdItem>();
                var x = dx + 1;
                var y = dy + 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirS, items, 8, false);
                cmd.AddCombo(items);
            }
        }

        //W
        if (dx > 1)
        {
            // West lines start in column dx - 1 and run west, one each for rows dy - 1, dy and dy
            // + 1. The top and bottom lines need those rows to exist; the east side mirrors this.
            if (dy > 0)
            {
                items = new List<M3CmdItem>();
                var x = dx - 1;
                var y = dy - 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirW, items, 8, false);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            {
                var x = dx - 1;
                var y = dy;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirW, items, 8, false);
                cmd.AddCombo(items);
            }

            if (dy < M3Field.Height - 1)
            {
                items = new List<M3CmdItem>();
                var x = dx - 1;
                var y = dy + 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirW, items, 8, false);
                cmd.AddCombo(items);
            }
        }

        //E
        if (dx < M3Field.Width - 2)
        {
            if (dy > 0)
            {
                items = new List<M3CmdItem>();
                var x = dx + 1;
                var y = dy - 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirE, items, 8, false);
                cmd.AddCombo(items);
            }

            items = new List<M3CmdItem>();
            {
                var x = dx + 1;
                var y = dy;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirE, items, 8, false);
                cmd.AddCombo(items);
            }

            if (dy < M3Field.Height - 1)
            {
                items = new List<M3CmdItem>();
                var x = dx + 1;
                var y = dy + 1;
                LineBombFunc.AddLine(field, x + y * M3Field.Width, M3Field.DirE, items, 8, false);
                cmd.AddCombo(items);
            }
        }
    }

    /// <summary>
    /// Returns the best score and puts its cell in cell. Because of the break after scoring, each
    /// row scores only its leftmost bonus-free, destroyable colour chip, using that row's west–east
    /// LineBombFunc count. Level 2 adds the counts of the rows above and below where they exist.
    /// With &gt;=, later rows win ties, and cell stays -1 if no row qualifies.
    /// </summary>
    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        cell = -1;
        int count = 0;

        for (var iy = 0; iy < M3Field.Height; iy++)
        {
            for (var ix = 0; ix < M3Field.Width; ix++)
            {
                var index = ix + iy * M3Field.Width;
                var place = field.Place(index);
                var chip = place.Chip;
                if (chip.Bonus != M3ChipBonus.None || !chip.IsColor || !chip.CanBeDestroy)
                    continue;

                var scount = LineBombFunc.Count(field, index, type, bonus, M3Field.DirW, M3Field.DirE, hidden, task,
                    valid);
                if (_level == 2)
                {
                    if (iy > 0)
                    {
                        scount += LineBombFunc.Count(field, index - M3Field.Width, type, bonus, M3Field.DirW, M3Field.DirE,
                            hidden, task, valid);
                    }

                    if (iy < M3Field.Height - 1)
                    {
                        scount += LineBombFunc.Count(field, index + M3Field.Width, type, bonus, M3Field.DirW,
                            M3Field.DirE, hidden, task, valid);
                    }
                }

                if (scount >= count)
                {
                    count = scount;
                    cell = index;
                }

                // Collect counts are cleared after each scored row, before the next row is tried.
                field.ClearCollectCount();
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// Starts the character's ability animation and fires the effect after its delay. The returned
    /// time is only that delay, or 0 without a character, in which case the effect runs at once.
    /// </summary>
    public float OnApply(M3FieldView field, int cell)
    {
        var pers = GameContext.Pers;
        var t = 0f;

        if (pers != null)
        {
            pers.PlayAbility(_level - 1);

            t = pers.AbilityDelay(_level - 1);
        }

        new TweenWait(t, () => RunFx(field, cell)).DoAlive();
        return t;
    }

    /// <summary>
    /// Level 2 hides the top or bottom part when the tapped row has no row above or below, matching
    /// the rows Apply skips. Level 3's HideTop, HideBottom, HideLeft and HideRight match DoApply3's
    /// side tests. HideTopLine and the like hide the block's own edge row or column when the cell
    /// sits on the field's border.
    /// </summary>
    private void RunFx(M3FieldView field, int cell)
    {
        if (_level == 1)
        {
            field.SpawnFx(M3FieldFx.BigfootAbility1, cell);
        }
        else if (_level == 2)
        {
            var fx = (M3FieldFxBigfoot2) field.SpawnFx(M3FieldFx.BigfootAbility2, cell);

            // cell is the tapped cell, not the row start Apply snapped to, but only its row
            // matters here.
            if (cell - M3Field.Width < 0)
            {
                fx.HideTop();
            }

            if (cell + M3Field.Width >= M3Field.Size)
            {
                fx.HideBottom();
            }
        }
        else if (_level == 3)
        {
            var fx = (M3FieldFxBigfoot3) field.SpawnFx(M3FieldFx.BigfootAbility3, cell);

            var dx = cell % M3Field.Width;
            var dy = cell / M3Field.Width;
            if (dy <= 1)
            {
                fx.HideTop();
            }

            if (dy >= M3Field.Height - 2)
            {
                fx.HideBottom();
            }

            if (dx <= 1)
            {
                fx.HideLeft();
            }

            if (dx >= M3Field.Width - 2)
            {
                fx.HideRight();
            }

            if (dy == 0)
            {
                fx.HideTopLine();
            }

            if (dy == M3Field.Height - 1)
            {
                fx.HideBottomLine();
            }

            if (dx == 0)
            {
                fx.HideLeftLine();
            }

            if (dx == M3Field.Width - 1)
            {
                fx.HideRightLine();
            }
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
