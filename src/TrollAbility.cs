/*
 * Clears the column of the chosen cell, and at level 2 and up also its neighbor columns as
 * separate combos. At level 3 it also queues repeated area blasts centered on row 7 of that
 * column. Apply reduces the cell to its column and stores the shake center, and OnShake blasts
 * around that center and re-queues itself while _curHealth is above one. On the view side only the
 * first command plays the animation and column effects, and at level 3 magic effects cover the
 * shake area until OnFinish hides them and stops the sound. Count picks the column whose topmost
 * eligible chip yields the most hits.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TrollAbility : IAbilityFunc
{
    readonly int _level;
    readonly int _width;
    readonly int _height;
    readonly int _health;

    int _curHealth;
    /// <summary>
    /// Row-7 cell of the chosen column; OnApply also uses it to spot shake steps.
    /// </summary>
    int _shakeCenter;
    /// <summary>
    /// TrollMagic effects placed by RunFx and hidden in OnFinish.
    /// </summary>
    readonly List<M3FieldFxBase> _shake = new List<M3FieldFxBase>();

    public TrollAbility(int level, int width, int height, int health)
    {
        _level = level;
        _width = width;
        _height = height;
        _health = health;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        _curHealth = _health;

        var cmd = M3CmdQueue.Push<M3CmdAbility>();
        M3CmdQueue.PushParent(cmd);

        var items = new List<M3CmdItem>();
        // Reduces the cell to its column, which is also that column's row-0 index: cell 2 * Width
        // + 5 becomes 5, and the shake center becomes 5 + 7 * Width.
        cell = cell % M3Field.Width;
        _shakeCenter = cell + 7 * M3Field.Width;

        var cp = field.Place(cell);
        // The line starts from this row-0 chip, so it is handled here: a plain chip is listed
        // before the line, and a chip with a collect function is collected after it without being
        // listed.
        if (cp.Chip.CanBeDestroy && !cp.Chip.HaveCollectFunc)
        {
            var ci = cp.Item;
            items.Add(ci);
            cp.DoCollect(field);
        }

        LineBombFunc.AddLine(field, cell, M3Field.DirS, M3Field.DirN, items);

        if (cp.Chip.CanBeDestroy && cp.Chip.HaveCollectFunc)
        {
            cp.DoCollect(field);
        }

        // The step is 1.1 divided by the item count, so 11 items give 0.1 each and the column's
        // steps add up to 1.1.
        cmd.Setup(this, places[cell].Item, items, true, true, 1.1f / items.Count);

        if (_level >= 2)
        {
            // Left neighbor: for column 0 this gives -1, which is skipped.
            cell -= 1;
            if (cell >= 0 && cell % M3Field.Width != M3Field.Width - 1)
            {
                items = new List<M3CmdItem>();
                cp = field.Place(cell);
                if (cp.Chip.CanBeDestroy && !cp.Chip.HaveCollectFunc)
                {
                    var ci = cp.Item;
                    items.Add(ci);
                    cp.DoCollect(field);
                }

                LineBombFunc.AddLine(field, cell, M3Field.DirS, M3Field.DirN, items);

                if (cp.Chip.CanBeDestroy && cp.Chip.HaveCollectFunc)
                {
                    cp.DoCollect(field);
                }

                cmd.AddCombo(items);
            }

            // Moves from column - 1 to column + 1. For the last column this lands on index Width,
            // whose remainder is 0, so the right neighbor is skipped instead of wrapping into row
            // 1.
            cell += 2;
            if (cell < M3Field.Size && cell % M3Field.Width != 0)
            {
                items = new List<M3CmdItem>();
                cp = field.Place(cell);
                if (cp.Chip.CanBeDestroy && !cp.Chip.HaveCollectFunc)
                {
                    var ci = cp.Item;
                    items.Add(ci);
                    cp.DoCollect(field);
                }

                LineBombFunc.AddLine(field, cell, M3Field.DirS, M3Field.DirN, items);

                if (cp.Chip.CanBeDestroy && cp.Chip.HaveCollectFunc)
                {
                    cp.DoCollect(field);
                }

                cmd.AddCombo(items);
            }
        }

        if (_level >= 3)
        {
            // Shakes start after this command, centered on _shakeCenter.
            field.AddWaiter(OnShake, null, _shakeCenter);
        }
    }

    void OnShake(M3Field field, M3Place[] places, int cell)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>();
        M3CmdQueue.PushParent(cmd);

        var area = Match3Helper.GetArea(field, cell, _width, _height);
        var items = new List<M3CmdItem>();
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

        // Health 2 gives two shakes: the first sees 2, passes false, drops to 1 and re-queues, and
        // the second passes true and stops.
        cmd.Setup(this, places[cell].Item, items, true, _curHealth <= 1, 0f);

        if (_curHealth > 1)
        {
            _curHealth--;
            field.AddWaiter(OnShake, null, cell);
        }
    }
    
    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        cell = -1;
        var hit = 0;
        // In each column only the topmost plain color destroyable chip is tried, and the break
        // ends the row scan after it.
        for (var x = 0; x < M3Field.Width; x++)
        {
            for (var y = 0; y < M3Field.Height; y++)
            {
                var i = x + y * M3Field.Width;
                var p = field.Place(i);
                var chip = p.Chip;

                if (chip.Bonus == M3ChipBonus.None && chip.IsColor && chip.CanBeDestroy)
                {
                    var c = LineBombFunc.Count(field, i, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);
                    // Only level 2 adds the neighbor columns here, each guarded against the board
                    // edge.
                    if (_level == 2)
                    {
                        if (x > 0)
                        {
                            c += LineBombFunc.Count(field, i - 1, type, bonus, M3Field.DirN, M3Field.DirS, hidden,
                                task, valid);
                        }

                        if (x < M3Field.Width - 1)
                        {
                            c += LineBombFunc.Count(field, i + 1, type, bonus, M3Field.DirN, M3Field.DirS, hidden,
                                task, valid);
                        }
                    }

                    // Ties go to the later column.
                    if (c >= hit)
                    {
                        hit = c;
                        cell = i;
                    }

                    field.ClearCollectCount();
                    break;
                }
            }
        }

        return hit;
    }

    public float OnApply(M3FieldView field, int cell)
    {
        var t = 0f;
        // Shake steps arrive with cell equal to _shakeCenter, so they skip the animation and
        // effects and return 0.
        if (cell != _shakeCenter)
        {
            var pv = GameContext.Pers;
            if (pv != null)
            {
                pv.PlayAbility(_level - 1);
                t = pv.AbilityDelay(_level - 1);
            }

            new TweenWait(t, () => { RunFx(field, cell); }).DoAlive();
        }

        return t;
    }

    void RunFx(M3FieldView field, int cell)
    {
        var pv = GameContext.Pers;

        // Effects are placed at the column's row-0 cell, matching Apply.
        cell = cell % M3Field.Width;
        
        if (pv != null)
        {
            AudioManager.Instance.PlaySound(pv.CastSound,false, 0);
        }
        
        if (_level == 1)
        {
            field.SpawnFx(M3FieldFx.TrollAbility1, cell);
        }
        else if (_level == 2 || _level == 3)
        {
            var ab2 = (M3FieldFxBigfoot2) field.SpawnFx(M3FieldFx.TrollAbility2, cell);
            // Hides the effect part for a neighbor column that Apply skips: the last column has no
            // right neighbor (HideTop), and column 0 has no left one (HideBottom).
            if (cell % M3Field.Width == M3Field.Width - 1)
            {
                ab2.HideTop();
            }

            if (cell % M3Field.Width == 0)
            {
                ab2.HideBottom();
            }

            if (_level == 3)
            {
                // Once the column effect has run for its Duration, Special1Sound starts and magic
                // effects cover the area around _shakeCenter, for OnFinish to remove.
                new TweenWait(ab2.Duration, () =>
                {
                    if (_level == 3 && pv != null)
                    {
                        AudioManager.Instance.PlaySound(pv.Special1Sound,true, 0);
                    }
                    
                    var area = Match3Helper.GetArea(field, _shakeCenter, _width, _height, true);
                    for (int i = 0; i < area.Count; i++)
                    {
                        var p = area[i];
                        var cv = p.Cell;
                        var fire = field.GetFx(M3FieldFx.TrollMagic);
                        fire.Self.SetParent(cv.Self);
                        fire.Self.localPosition = Vector3.zero;
                        _shake.Add(fire);
                    }
                }).DoAlive();
            }
        }

        if (pv != null)
        {
            // Hit sound one second after the cast.
            new TweenWait(1, () => { AudioManager.Instance.PlaySound(pv.HitSound,false, 0); }).DoAlive();
        }

        var ba = GameContext.Back;
        if (ba != null)
        {
            ba.PlayGroundAnim();
            ScreenManager.CurManager.GetScreen<GameWnd>().PlayScreenAnim();
        }
    }

    public float OnFinish(M3FieldView field, int cell)
    {
        // Only level 3 creates shake effects and starts the sound, so only it cleans them up.
        if (_level == 3)
        {
            foreach (var fire in _shake)
            {
                fire.GetComponent<AutoHider>().Activate();
            }

            _shake.Clear();

            var pv = GameContext.Pers;
            if (pv != null && pv.Special1Sound != null)
            {
                AudioManager.Instance.StopSound(pv.Special1Sound.name);
            }
        }

        return 0f;
    }
}
