/*
 * Blasts a rectangular area around a cell, and while health is above one it re-queues itself as a
 * waiter. Below level 4, each repeat blasts the same area again without effects. At level 4, the
 * first blast places a Volcano chip at the cell, and each repeat fires a FireballVolcano at a
 * random plain color chip; the last of these passes this instance, so its OnFinish collects the
 * volcano. On the view side a fireball flies from a pivot to the cell and marks the hit, and for
 * levels up to 3 fire effects cover the area until OnFinish hides them. _curHealth and _fire are
 * shared across these calls.
 */
using System.Collections.Generic;
using UnityEngine;

internal class FireballAbility : IAbilityFunc
{
    readonly int _level;
    readonly int _width;
    readonly int _height;
    readonly int _health;

    /// <summary>
    /// Remaining hits, reset from _health by each Apply.
    /// </summary>
    int _curHealth;
    /// <summary>
    /// Fire effects attached to area cells by RunFx and hidden by OnFinish.
    /// </summary>
    readonly List<M3FieldFxBase> _fire = new List<M3FieldFxBase>();

    public FireballAbility(int level, int width, int height, int health)
    {
        _level = level;
        _width = width;
        _height = height;
        _health = health;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        // Health 3 gives three blasts: Apply blasts and drops it to 2, each waiter blasts again
        // and drops it, and the third blast sees 1 and stops.
        _curHealth = _health;
        DoApply(field, places, cell, true);
    }

    void DoApply(M3Field field, M3Place[] places, int cell, bool withFx)
    {
        var cmd = M3CmdQueue.Push<M3CmdAbility>();
        M3CmdQueue.PushParent(cmd);

        var area = Match3Helper.GetArea(field, cell, _width, _height);
        var items = new List<M3CmdItem>();
        // Plain chips are collected first and listed for the command; chips with a collect
        // function are collected afterward and not listed.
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

        // The last-flag reads the health before the decrement below, so only the final blast of a
        // chain passes true.
        cmd.Setup(this, places[cell].Item, items, withFx, _curHealth <= 1, 0f);

        // At level 4 only Apply reaches this, since OnFire never calls DoApply at that level, so a
        // single Volcano is placed and later shots start from it.
        if (_level == 4)
        {
            var p = field.Place(cell);
            p.Chip = new M3Chip {Type = M3ChipType.Volcano, Bonus = M3ChipBonus.None};
            p.Chip.OnSpawn(field, cell, true);
            p.Chip.LastDropTime = Helper.LocalTimeStampMs;
            field.UpdateFieldFuncsFromChip(p.Chip);
            var cmdSpawn = new M3CmdMoveStep(p.Chip, cell);
            cmd.AddSpawn(cmdSpawn, cell);
        }
        
        if (_curHealth > 1)
        {
            _curHealth--;
            field.AddWaiter(OnFire, null, cell);
        }
    }

    int GetRandomFireballTarget(M3Field field)
    {
        // Up to 30 random picks look for a color chip with no bonus. If all of them miss, a scan
        // takes the first such cell, and if the board has none, the last random index is returned
        // unchecked.
        var rnd = Random.Range(0, M3Field.Size);
        var it = 0;
        var found = false;
        for (; it < 30; it++)
        {
            var pt = field.Place(rnd);
            if (pt.Chip.IsColor && pt.Chip.Bonus == M3ChipBonus.None)
            {
                found = true;
                break;
            }

            rnd = Random.Range(0, M3Field.Size);
        }

        if (!found)
        {
            for (var i = 0; i < M3Field.Size; i++)
            {
                var pt = field.Place(i);
                if (pt.Chip.IsColor && pt.Chip.Bonus == M3ChipBonus.None)
                {
                    rnd = i;
                    break;
                }
            }
        }

        return rnd;
    }

    void OnFire(M3Field field, M3Place[] places, int cell)
    {
        if (_level == 4)
        {
            var target = GetRandomFireballTarget(field);
            // Only the last shot passes this instance as finish, so its OnFinish is called with
            // the volcano cell and collects the volcano chip.
            new FireballVolcano(3, 3, cell, _curHealth > 1 ? null : this).Apply(field, places, target);

            if (_curHealth > 1)
            {
                _curHealth--;
                field.AddWaiter(OnFire, null, cell);
            }
            else
            {
                // With no hits left, the volcano chip at the cell is annihilated.
                field.Place(cell).Chip.Annihilate(true);
            }
        }
        else
        {
            // The same cell is blasted again without effects, and DoApply handles the decrement
            // and re-queue.
            DoApply(field, places, cell, false);
        }
    }

    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
        M3TaskType task, List<int> valid)
    {
        var res = 0;

        return res;
    }

    public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        cell = -1;
        var hit = 0;
        for (var i = 0; i < M3Field.Size; i++)
        {
            var p = field.Place(i);
            var chip = p.Chip;

            if (chip.Bonus == M3ChipBonus.None && chip.IsColor && chip.CanBeDestroy)
            {
                var c = Count(field, i, type, bonus, hidden, task, valid);
                // Ties go to the later cell. With the per-cell overload above returning 0, every
                // eligible cell ties, so cell ends as the last eligible index and the result is 0.
                if (c >= hit)
                {
                    hit = c;
                    cell = i;
                }

                // Clears the collect count after each candidate, so the next one starts from a
                // cleared count.
                field.ClearCollectCount();
            }
        }

        return hit;
    }

    public float OnApply(M3FieldView field, int cell)
    {
        var pv = GameContext.Pers;
        var t = 0f;
        if (pv != null)
        {
            // Level n plays ability index n - 1 and waits for its delay.
            pv.PlayAbility(_level - 1);
            t = pv.AbilityDelay(_level - 1);
            new TweenWait(t, () => { RunFx(field, cell, pv.AbilityPivot.position); }).DoAlive();

            // Level 3's Special1Sound starts at launch and is stopped in OnFinish.
            if (_level == 3)
            {
                AudioManager.Instance.PlaySound(pv.Special1Sound,true, t);
            }

            // Flight time grows by FireballFlyTime per world unit from the launch point to the
            // cell, so 3 units give 3 * FireballFlyTime. The return adds one more FireballFlyTime.
            var dist = (pv.AbilityPivot.position - field.Place(cell).Cell.Self.position).magnitude;
            t += M3Const.FireballFlyTime * dist;
        }
        else
        {
            // Without GameContext.Pers, the fireball launches at once from the mana fly target.
            new TweenWait(0, () => { RunFx(field, cell, field.GetManaFlyTarget().position); }).DoAlive();

            var dist = (field.GetManaFlyTarget().position - field.Place(cell).Cell.Self.position).magnitude;
            t += M3Const.FireballFlyTime * dist;
        }

        return t + M3Const.FireballFlyTime;
    }

    void RunFx(M3FieldView field, int cell, Vector3 pivot)
    {
        var fireball = (M3FieldFxFireball)field.GetFx(M3FieldFx.DracoAbility);
        // With no fireball effect, dist stays 1, so the hit mark and sound wait a single
        // FireballFlyTime.
        var dist = 1f;
        if (fireball != null)
        {
            // Detached with its world position kept, so the move tween works in world space.
            fireball.Self.transform.SetParent(null, true);
            fireball.Self.position = pivot;
            dist = (fireball.Self.position - field.Place(cell).Cell.Self.position).magnitude;
            fireball.Setup(M3Const.FireballFlyTime * dist);

            new TweenMoveTo(M3Const.FireballFlyTime * dist, fireball.Self, field.Place(cell).Cell.Self).DoAlive();
            // The spin lasts one FireballFlyTime regardless of distance.
            new TweenRotate(M3Const.FireballFlyTime, fireball.Self, 360).DoAlive();
            fireball.Run();
        }

        field.SpawnFx(M3FieldFx.AreaBombRed, cell, M3Const.FireballFlyTime * dist);

        var pv = GameContext.Pers;
        if (pv != null)
        {
            AudioManager.Instance.PlaySound(pv.HitSound,false, M3Const.FireballFlyTime * dist);
        }
        
        if (_level <= 3)
        {
            // Fire appears on each area cell only once the fireball arrives.
            new TweenWait(M3Const.FireballFlyTime * dist, () =>
            {
                var area = Match3Helper.GetArea(field, cell, _width, _height);
                for (int i = 0; i < area.Count; i++)
                {
                    var p = area[i];
                    var cv = p.Cell;
                    var fire = field.GetFx(M3FieldFx.DragonFire);
                    if (fire != null)
                    {
                        fire.Self.SetParent(cv.Self);
                        fire.Self.localPosition = Vector3.zero;
                        _fire.Add(fire);
                    }
                }
            }).DoAlive();
            
            // Levels 1 and 2 hide their fire 0.5 seconds after impact. Level 3 keeps the fire and
            // its sound until OnFinish is called from outside.
            if (_level < 3)
            {
                new TweenWait(M3Const.FireballFlyTime * dist + 0.5f, () => { OnFinish(field, cell); }).DoAlive();
            }
        }
    }

    public float OnFinish(M3FieldView field, int cell)
    {
        if (_level <= 3)
        {
            foreach (var fire in _fire)
            {
                fire.GetComponent<AutoHider>().Activate();
            }

            _fire.Clear();

            var pv = GameContext.Pers;
            if (pv != null && pv.Special1Sound != null)
            {
                AudioManager.Instance.StopSound(pv.Special1Sound.name);
            }
        }
        else if (_level == 4)
        {
            // At level 4 this is reached through FireballVolcano with the volcano cell, so the
            // volcano chip is collected.
            field.Place(cell).Chip.OnCollectChipCmd(0, 0, cell);
        }

        return 0f;
    }
}
