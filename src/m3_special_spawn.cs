/*
 * Rules for spawning special chips. Each M3SpecialSpawn names a chip type and bonus, a limit on
 * how much may be on the board, and a chance out of 10000. M3SpecialSpawnManager keeps the rules
 * in insertion order. It looks rules up by type and bonus, adds their field functions, and in
 * CanSpawn picks the first eligible rule that is under its limit and wins a roll from
 * Helper.SyncRand.
 */
using System;
using System.Collections.Generic;

class M3SpecialSpawn
{
    public M3ChipType Type;
    public M3ChipBonus Bonus;
    public int BonusHealth;
    public int Param1;
    private int _curParam1;

    public int Counter;
    public int Limit;
    public int Chance;

    private int MinRange
    {
        // With Param1 8 and _curParam1 10, this is 8*2/4 = 4, and MaxRange is 4 + 8/4 = 6.
        get { return Param1 * (_curParam1 - Param1) / 4; }
    }

    private int MaxRange
    {
        get { return (Param1 * (_curParam1 - Param1) / 4) + (Param1 / 4); }
    }

    public int CurParam1 { get {
            if(_curParam1 > Param1)
            {
                // Only when _curParam1 exceeds Param1 is the value rolled, through
                // SyncRand(MinRange, MaxRange); otherwise _curParam1 is returned as is.
                return Helper.SyncRand(MinRange, MaxRange);
            }
            return _curParam1;
        } }

    public M3SpecialSpawn(M3ChipType type, M3ChipBonus bonus, int bonusHealth,
        int param1, int curParam1, int counter, int limit, int chance)
    {
        Type = type;
        Bonus = bonus;
        BonusHealth = bonusHealth;
        Param1 = param1;
        _curParam1 = curParam1;

        // A curParam1 of 0 becomes Param1 + 2.
        if(_curParam1 == 0)
        {
            _curParam1 = Param1 + 2;
        }

        Counter = counter;
        Limit = limit;
        Chance = chance;
    }
};

class M3SpecialSpawnManager
{
    readonly List<M3SpecialSpawn> _counter = new List<M3SpecialSpawn>();

    public M3SpecialSpawnManager()
    {
    }

    public bool Contains(M3ChipType type, M3ChipBonus bonus)
    {
        for (int i = 0; i < _counter.Count; i++)
        {
            if (_counter[i].Type == type && _counter[i].Bonus == bonus)
            {
                return true;
            }
        }
        return false;
    }

    public void Add(M3SpecialSpawn spawn)
    {
        // Duplicates are not checked, so Get and Contains see only the first matching rule.
        _counter.Add(spawn);
    }

    public void AddFuncs(List<IFieldFunc> funcs)
    {
        for (int i = 0; i < _counter.Count; i++)
        {
            // Rules with no field function are skipped, and funcs never gains a second copy of the
            // same function from here.
            var f = FuncFabric.GetField(_counter[i].Type, _counter[i].Bonus);
            if (f != null && !funcs.Contains(f))
            {
                funcs.Add(f);
            }
        }
    }

    public M3SpecialSpawn Get(M3ChipType type, M3ChipBonus bonus)
    {
        for (int i = 0; i < _counter.Count; i++)
        {
            if (_counter[i].Type == type && _counter[i].Bonus == bonus)
            {
                return _counter[i];
            }
        }
        return null;
    }

    public void Clear()
    {
        _counter.Clear();
    }

    public M3SpecialSpawn CanSpawn(ISumHealthGetter getter)
    {
        for (int i = 0; i < _counter.Count; i++)
        {
            // Only rules whose Counter is -1 and whose Limit is positive are considered.
            if (_counter[i].Counter == -1 && _counter[i].Limit > 0)
            {
                // A rule with a bonus measures the total bonus health on the board; otherwise it
                // measures the total health of all chips of its type.
                int cur = _counter[i].Bonus != M3ChipBonus.None ? getter.GetBonusSumHealth(_counter[i].Bonus) : getter.GetChipSumHealth(_counter[i].Type, -1);
                // The roll happens only for rules under their limit. The first rule whose
                // SyncRand(0, 10000) roll falls below its Chance is returned, and later rules are
                // not tried.
                if (cur < _counter[i].Limit
                    && Helper.SyncRand(0, 10000) < _counter[i].Chance)
                {
                    return _counter[i];
                }
            }
        }
        return null;
    }
};
