/*
 * Shared helpers for line bombs, split into a model step and a view step. GenerateFuncCmd and
 * AddLine collect chips on the field and record the plain ones in a combo list, which is wrapped
 * in an M3CmdBombCombo. ApplyCmd later replays that list on the view with delays that grow with
 * distance. Each sweep walks a fixed number of steps from the origin. Destructible chips without a
 * collect function are collected first; those with one are triggered afterwards and not recorded.
 */
using System.Collections.Generic;
using UnityEngine;

// line bomb support functions
internal static class LineBombFunc
{
    /// <summary>
    /// Sweeps one axis in both directions. The origin is collected with DoChipCollect rather than
    /// DoCollect. The combo command is pushed as parent for the duration of the collection.
    /// </summary>
    public static void GenerateFuncCmd(M3Field field, int cell, int dir0, int dir1, IM3CmdBombComboApplier onApply)
    {
        var cmd = M3CmdQueue.Push(new M3CmdBombCombo());
        M3CmdQueue.PushParent(cmd);

        var combo = new List<M3CmdItem>();
        // add self
        var p = field.Place(cell);
        var item = p.Item;
        combo.Add(p.Item);
        p.DoChipCollect(field);

        // add lines
        AddLine(field, cell, dir0, dir1, combo);

        cmd.Setup(combo, item, onApply);
        M3CmdQueue.PopParent();
    }

    /// <summary>
    /// Cross variant: the same steps as the two-direction overload, sweeping both the east–west and
    /// the north–south axes from one origin.
    /// </summary>
    public static void GenerateFuncCmd(M3Field field, int cell, IM3CmdBombComboApplier onApply)
    {
        var cmd = M3CmdQueue.Push(new M3CmdBombCombo());
        M3CmdQueue.PushParent(cmd);

        var combo = new List<M3CmdItem>();
        // add self
        var p = field.Place(cell);
        var item = p.Item;
        combo.Add(item);
        p.DoChipCollect(field);

        // add lines
        AddLine(field, cell, M3Field.DirE, M3Field.DirW, combo);
        AddLine(field, cell, M3Field.DirN, M3Field.DirS, combo);

        cmd.Setup(combo, item, onApply);
        M3CmdQueue.PopParent();
    }
    
    private static void BuildList(M3Field field, int cell, int dir0, int dir1, 
        List<int> combo, List<int> funcCombo)
    {
        var p = field.Place(cell);

        var p1 = p;
        var p2 = p;

        // lines
        for (int i = 0; i < 7; i++)
        {
            p1 = p1.Neighbours[dir0];
            if (p1.Chip.CanBeDestroy && !p1.Chip.HaveCollectFunc)
                combo.Add(p1.Idx);
            
            p2 = p2.Neighbours[dir1];
            if (p2.Chip.CanBeDestroy && !p2.Chip.HaveCollectFunc)
                combo.Add(p2.Idx);
        }
        
        // add bonus kill
        p1 = p;
        p2 = p;
        for (int i = 0; i < 7; i++)
        {
            p1 = p1.Neighbours[dir0];
            if (p1.Chip.CanBeDestroy && p1.Chip.HaveCollectFunc)
                funcCombo.Add(p1.Idx);
            
            p2 = p2.Neighbours[dir1];
            if (p2.Chip.CanBeDestroy && p2.Chip.HaveCollectFunc)
                funcCombo.Add(p2.Idx);
        }
    }

    /// <summary>
    /// Walks 7 steps in dir0 and dir1 in lockstep. The starting cell itself is never touched here,
    /// so callers handle it separately.
    /// </summary>
    public static void AddLine(M3Field field, int cell, int dir0, int dir1, List<M3CmdItem> combo)
    {
        var p = field.Place(cell);
        var p1 = p;
        var p2 = p;
        // lines
        for (int i = 0; i < 7; i++)
        {
            p1 = p1.Neighbours[dir0];
            if (p1.Chip.CanBeDestroy && !p1.Chip.HaveCollectFunc)
            {
                combo.Add(p1.Item);
                p1.DoCollect(field);
            }
            
            p2 = p2.Neighbours[dir1];
            if (p2.Chip.CanBeDestroy && !p2.Chip.HaveCollectFunc)
            {
                combo.Add(p2.Item);
                p2.DoCollect(field);
            }
        }

        // During star fall, bombs along the line are left untriggered.
        if (field.IsStarFall)
            return;
        
        // bonus kill
        p1 = p;
        p2 = p;
        for (int i = 0; i < 7; i++)
        {
            p1 = p1.Neighbours[dir0];
            if (p1.Chip.CanBeDestroy && p1.Chip.HaveCollectFunc)
            {
                p1.DoCollect(field);
            }
            
            p2 = p2.Neighbours[dir1];
            if (p2.Chip.CanBeDestroy && p2.Chip.HaveCollectFunc)
            {
                p2.DoCollect(field);
            }
        }
    }

    /// <summary>
    /// One-direction sweep of count steps, 8 by default. With incPlace set, the origin is also
    /// collected and recorded. This overload has no star-fall check.
    /// </summary>
    public static void AddLine(M3Field field, int cell, int dir, List<M3CmdItem> combo, int count = 8, bool incPlace = false)
    {
        var p = field.Place(cell);
        var p1 = p;
        // lines
        if (incPlace && p1.Chip.CanBeDestroy && !p1.Chip.HaveCollectFunc)
        {
            combo.Add(p1.Item);
            p1.DoCollect(field);
        }
        
        for (int i = 0; i < count; i++)
        {
            p1 = p1.Neighbours[dir];
            if (p1.Chip.CanBeDestroy && !p1.Chip.HaveCollectFunc)
            {
                combo.Add(p1.Item);
                p1.DoCollect(field);
            }
        }

        // The second pass restarts at the origin and triggers collect-function chips along the
        // same count steps.
        p1 = p;
        for (int i = 0; i < count; i++)
        {
            p1 = p1.Neighbours[dir];
            if (p1.Chip.CanBeDestroy && p1.Chip.HaveCollectFunc)
            {
                p1.DoCollect(field);
            }
        }
    }

    public static int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, int dir0, int dir1, 
        bool hidden, M3TaskType task, List<int> valid)
    {
        var res = 0;

        return res;
    }

    /// <summary>
    /// View-side replay. The origin plays its collect only if it is in the combo. A horizontal or
    /// vertical FX coloured by the origin chip always plays. Then each of 7 steps per side is
    /// animated.
    /// </summary>
    public static float ApplyCmd(M3FieldView field, int cell, List<M3CmdItem> combo, int dir0, int dir1)
    {
        var place = field.Place(cell);
        if (Match3Helper.ComboContainsCell(combo, cell))
            place.OnCollectCmd(field, 0, 0);

        if (dir0 == M3Field.DirE || dir0 == M3Field.DirW)
        {
            // Chip colour indexes the 9-entry FX table, and 0 is used when the view has no chip.
            // Colours beyond 8 would fall outside the table.
            field.SpawnFx(HorFxes[place.Chip != null ? place.Chip.Color : 0], cell);
        }
        else
        {
            field.SpawnFx(VertFxes[place.Chip != null ? place.Chip.Color : 0], cell);
        }
        
        // With an empty combo, only the origin FX plays.
        if (combo.Count > 0)
        {
            var p1 = place;
            var p2 = place;
            for (int i = 0; i < 7; i++)
            {
                // The delay grows with the step number, since it is (i+1) divided by
                // LineBombSpeed. Each cell's FX starts at half its collect delay.
                var timer = (i + 1) / M3Const.LineBombSpeed;
                p1 = p1.Neighbours[dir0];
                if (Match3Helper.ComboContainsCell(combo, p1.Idx))
                {
                    p1.OnCollectCmd(field, timer, 0);
                    field.SpawnFx(M3FieldFx.BombChip, p1.Idx, timer / 2);
                }
                else if (p1.Chip != null)
                {
                    // Cells that are not in the combo but still hold a chip get the BombChip FX
                    // without being collected.
                    field.SpawnFx(M3FieldFx.BombChip, p1.Idx, timer / 2);
                }
                
                p2 = p2.Neighbours[dir1];
                if (Match3Helper.ComboContainsCell(combo, p2.Idx))
                {
                    p2.OnCollectCmd(field, timer, 0);
                    field.SpawnFx(M3FieldFx.BombChip, p2.Idx, timer / 2);
                }
                else if (p2.Chip != null)
                {
                    field.SpawnFx(M3FieldFx.BombChip, p2.Idx, timer / 2);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Indexed by chip colour in ApplyCmd. Slots 0–2 and 8 share the white effect.
    /// </summary>
    private static readonly M3FieldFx[] HorFxes =
    {
        M3FieldFx.HorBombWhite,
        M3FieldFx.HorBombWhite,
        M3FieldFx.HorBombWhite,
        M3FieldFx.HorBombRed,
        M3FieldFx.HorBombYellow,
        M3FieldFx.HorBombBlue,
        M3FieldFx.HorBombPurple,
        M3FieldFx.HorBombGreen,
        M3FieldFx.HorBombWhite,
    };

    private static readonly M3FieldFx[] VertFxes =
    {
        M3FieldFx.VertBombWhite,
        M3FieldFx.VertBombWhite,
        M3FieldFx.VertBombWhite,
        M3FieldFx.VertBombRed,
        M3FieldFx.VertBombYellow,
        M3FieldFx.VertBombBlue,
        M3FieldFx.VertBombPurple,
        M3FieldFx.VertBombGreen,
        M3FieldFx.VertBombWhite,
    };
}
