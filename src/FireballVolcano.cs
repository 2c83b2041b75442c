/*
 * Blasts a rectangular area around a target cell as one shot of a volcano chain, collecting plain
 * chips into the command first and chips with collect functions after. On the view side a
 * VolcanoFireball flies from the volcano cell to the target and the hit is marked. When a finish
 * ability is given, the command is flagged as last and OnFinish forwards to it with the volcano
 * cell.
 */
using System.Collections.Generic;
using UnityEngine;

internal class FireballVolcano : IAbilityFunc
{
    readonly int _width;
    readonly int _height;
    readonly int _volcano;
    /// <summary>
    /// Set only for the last shot of a chain, otherwise null.
    /// </summary>
    readonly IAbilityFunc _finish;

    public FireballVolcano(int width, int height, int volcano, IAbilityFunc finish)
    {
        _width = width;
        _height = height;
        _volcano = volcano;
        _finish = finish;
    }

    public void Apply(M3Field field, M3Place[] places, int cell)
    {
        DoApply(field, places, cell, true);
    }

    void DoApply(M3Field field, M3Place[] places, int cell, bool withFx)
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

        // A non-null finish marks this as the final command.
        cmd.Setup(this, places[cell].Item, items, withFx, _finish != null, 0f);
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

        return hit;
    }

    public float OnApply(M3FieldView field, int cell)
    {
        var t = RunFx(field, cell);
        // Flight time plus one FireballFlyTime.
        return t + M3Const.FireballFlyTime;
    }

    float RunFx(M3FieldView field, int cell)
    {
        var fireball = field.SpawnFx(M3FieldFx.VolcanoFireball, _volcano);
        var dist = 1f;
        if (fireball != null)
        {
            // Distance is scaled by 4, so a target 0.5 world units away gives dist 2 and a flight
            // of 2 * FireballFlyTime. The effect lives one second longer than the flight.
            dist = 4 * (fireball.Self.position - field.Place(cell).Cell.Self.position).magnitude;
            fireball.Duration = M3Const.FireballFlyTime * dist + 1f;
            new TweenMoveTo(M3Const.FireballFlyTime * dist, fireball.Self, field.Place(cell).Cell.Self).DoAlive();
            fireball.Run();
        }

        field.SpawnFx(M3FieldFx.AreaBombRed, cell, M3Const.FireballFlyTime * dist);

        var pv = GameContext.Pers;
        if (pv != null)
        {
            AudioManager.Instance.PlaySound(pv.HitSound,false, M3Const.FireballFlyTime * dist);
        }
        
        return M3Const.FireballFlyTime * dist;
    }

    public float OnFinish(M3FieldView field, int cell)
    {
        if (_finish != null)
        {
            // Passes the volcano cell rather than the target, so the finish ability acts on the
            // volcano chip.
            return _finish.OnFinish(field, _volcano);
        }

        return 0f;
    }
}
