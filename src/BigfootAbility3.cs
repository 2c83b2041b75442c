/*
 * Runs a 3x3-plus-lines ability with the same block collection, side lines and effect hiding as
 * BigfootAbility's level-3 path. When _itsSelf is false, Apply also sends four diagonal lines out
 * from the centre cell, and OnApply neither plays the character animation nor waits for it. A
 * callback set through SetOnSpawnFx runs once, just before the effect spawns, and is then dropped.
 */
using System.Collections.Generic;
using UnityEngine.Events;

internal class BigfootAbility3 : IAbilityFunc
{
    /// <summary>
    /// When true, the character's own animation is played and waited for in OnApply, and Apply
    /// skips the diagonal lines.
    /// </summary>
    private readonly bool _itsSelf;
    /// <summary>
    /// One-shot hook run by RunFx before the effect spawns; it is cleared after use, so a second
    /// RunFx does not repeat it.
    /// </summary>
    private UnityAction<M3FieldView, int> _onSpawnFx;

    public BigfootAbility3(bool itsSelf)
    {
        _itsSelf = itsSelf;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>(new M3CmdAbility());
        M3CmdQueue.PushParent(cmd);

        // First pass lists and collects plain destroyable chips. The second pass then collects
        // chips with their own collect function without listing them.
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

        // The divisor 7 is fixed, so the last argument is about 0.157 however many items were
        // collected.
        cmd.Setup(this, places[cell].Item, items, true, true, 1.1f / 7);

        //N
        var dx = cell % M3Field.Width;
        var dy = cell / M3Field.Width;
        // Each side's three lines start on the block's edge next to the centre and run outward. A
        // side is used only if a row or column lies past the block, and its outer lines only where
        // their column or row exists. For a cell in column 0, the north side has just two lines,
        // at columns 0 and 1.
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

        // Diagonals start on the centre cell itself rather than the block edge, without the side
        // tests used above. Each direction becomes its own combo.
        if (!_itsSelf)
        {
            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, cell, M3Field.DirNW, items, 8, false);
                cmd.AddCombo(items);
            }

            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, cell, M3Field.DirNE, items, 8, false);
                cmd.AddCombo(items);
            }

            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, cell, M3Field.DirSE, items, 8, false);
                cmd.AddCombo(items);
            }

            {
                items = new List<M3CmdItem>();
                LineBombFunc.AddLine(field, cell, M3Field.DirSW, items, 8, false);
                cmd.AddCombo(items);
            }
        }
    }

    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        cell = -1;
        return 0;
    }

    /// <summary>
    /// The callback runs only if it is set before OnApply's delayed RunFx fires.
    /// </summary>
    public void SetOnSpawnFx(UnityAction<M3FieldView, int> onSpawnFx)
    {
        _onSpawnFx = onSpawnFx;
    }

    /// <summary>
    /// When _itsSelf is false or no character exists, t stays 0 and the effect runs at once. Index
    /// 2 matches what BigfootAbility passes at level 3 as _level - 1.
    /// </summary>
    public float OnApply(M3FieldView field, int cell)
    {
        var pers = GameContext.Pers;
        var t = 0f;

        if (_itsSelf && pers != null)
        {
            pers.PlayAbility(2);

            t = pers.AbilityDelay(2);
        }

        new TweenWait(t, () => RunFx(field, cell)).DoAlive();
        return t;
    }

    /// <summary>
    /// Hide calls follow the same rules as BigfootAbility's level-3 effect. Sides that got no lines
    /// in Apply are hidden, and the block's own edge rows or columns are hidden on the field
    /// border.
    /// </summary>
    private void RunFx(M3FieldView field, int cell)
    {
        if (_onSpawnFx != null)
        {
            _onSpawnFx(field, cell);
            _onSpawnFx = null;
        }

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

    /// <summary>
    /// No extra wait is needed after the ability.
    /// </summary>
    public float OnFinish(M3FieldView field, int cell)
    {
        return 0f;
    }
}
