/*
 * A level goal of a given type with a counter that counts down to zero. The first OnCollect maps a
 * collected chip, bonus or cell to the task type, and the second matches task types directly. Both
 * clamp at zero and report whether that call completed the task. The special-spawn members
 * describe which chip, bonus and Param1 to spawn for task types that need pieces placed on the
 * board.
 */
using System;
using UnityEngine;

[Serializable]
class M3Task
{
    /// <summary>
    /// Remaining amount; the task is complete at 0.
    /// </summary>
    public int Value;
    public M3TaskType Type = M3TaskType.None;

    public bool IsValid
    {
        get
        {
            return Type != M3TaskType.None;
        }
    }
    public bool IsComplete
    {
        get
        {
            return Value == 0;
        }
    }

    public bool OnCollect(M3ChipType chip, M3ChipBonus bonus, M3CellType cell, int chipParam, int scores)
    {
        // A None or finished task is not changed and returns false, so true comes back only on the
        // call that brings Value to 0.
        if (IsValid && !IsComplete)
        {
            switch (Type)
            {
                // Subtracts points instead of one: Value 500 with scores 120 leaves 380.
                case M3TaskType.Scores: Value -= scores; break;

                case M3TaskType.Red:
                    {
                        if (chip == M3ChipType.Red)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.Yellow:
                    {
                        if (chip == M3ChipType.Yellow)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.Blue:
                    {
                        if (chip == M3ChipType.Blue)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.Purple:
                    {
                        if (chip == M3ChipType.Purple)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.Green:
                    {
                        if (chip == M3ChipType.Green)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.White:
                    {
                        if (chip == M3ChipType.White)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.RunicPlate:
                    {
                        if(cell == M3CellType.RunicPlate)
                        {
                            Value--;
                        }
                    }
                    break;

                case M3TaskType.Stone: if (chip == M3ChipType.Stone) Value--;break;
                case M3TaskType.Roots: if (chip == M3ChipType.Roots) Value--;break;
                case M3TaskType.Ice: if (bonus == M3ChipBonus.Ice) Value--;break;
                case M3TaskType.Item1: if (chip == M3ChipType.Item1) Value--;break;
                case M3TaskType.Item2: if (chip == M3ChipType.Item2) Value--;break;
                case M3TaskType.Egg: if (chip == M3ChipType.Egg) Value--;break;
                case M3TaskType.Frog: if (chip == M3ChipType.Frog) Value--;break;
                case M3TaskType.TimerBomb: if (bonus == M3ChipBonus.TimerBomb) Value--;break;
                case M3TaskType.Web: if (bonus == M3ChipBonus.Web) Value--;break;
                case M3TaskType.GrowFlower: if (chip == M3ChipType.GrowFlower) Value--;break;

                // Counts only totems whose param M3TotemView.IsWebParam accepts.
                case M3TaskType.WebTotem: if (chip == M3ChipType.Totem && M3TotemView.IsWebParam(chipParam)) Value--; break;

                // Each color-box task matches one fixed Param1, while ColorBoxRandom below accepts
                // any color box.
                case M3TaskType.ColorBoxBlue: if (chip == M3ChipType.ColorBox && chipParam == 5) Value--; break;
                case M3TaskType.ColorBoxGreen: if (chip == M3ChipType.ColorBox && chipParam == 7) Value--; break;
                case M3TaskType.ColorBoxPurple: if (chip == M3ChipType.ColorBox && chipParam == 6) Value--; break;
                case M3TaskType.ColorBoxRed: if (chip == M3ChipType.ColorBox && chipParam == 3) Value--; break;
                case M3TaskType.ColorBoxWhite: if (chip == M3ChipType.ColorBox && chipParam == 8) Value--; break;
                case M3TaskType.ColorBoxYellow: if (chip == M3ChipType.ColorBox && chipParam == 4) Value--; break;
                case M3TaskType.Cursed: if (bonus == M3ChipBonus.Cursed) Value--; break;
                case M3TaskType.ColorBoxRandom: if (chip == M3ChipType.ColorBox) Value--; break;
                case M3TaskType.Combo: if (chip == M3ChipType.Combo) Value--; break;
                case M3TaskType.Bottle: if (chip == M3ChipType.Bottle) Value--; break;
            }

            // Overshoot clamps, so Value 50 with scores 120 ends at 0 and the call returns true.
            if(Value < 0)
            {
                Value = 0;
            }
            return IsComplete;
        }
        return false;
    }

    /// <summary>
    /// Only a matching type subtracts, but the clamp and the completion check still run for any
    /// type.
    /// </summary>
    public bool OnCollect(M3TaskType type, int value)
    {
        if (IsValid && !IsComplete)
        {
            if (Type == type)
            {
                Value -= value;
            }

            if (Value < 0)
            {
                Value = 0;
            }
            return IsComplete;
        }
        return false;
    }

    /// <summary>
    /// Task types for which pieces must be spawned onto the board.
    /// </summary>
    public bool IsSpecialSpawn { get {
            return Type == M3TaskType.Item1 || Type == M3TaskType.Item2
                || Type == M3TaskType.Egg || Type == M3TaskType.Frog
                || Type == M3TaskType.TimerBomb || Type == M3TaskType.Combo;
        } }

    public M3ChipType GetSpecialSpawnChip()
    {
        if (Type == M3TaskType.Item1)
        {
            return M3ChipType.Item1;
        }
        else if (Type == M3TaskType.Item2)
        {
            return M3ChipType.Item2;
        }
        else if (Type == M3TaskType.Egg)
        {
            return M3ChipType.Egg;
        }
        else if (Type == M3TaskType.Frog)
        {
            return M3ChipType.Frog;
        }
        else if (Type == M3TaskType.Web)
        {
            // Web spawns a Random chip that carries the Web bonus from GetSpecialSpawnBonus.
            return M3ChipType.Random;
        }
        else if(Type == M3TaskType.Combo)
        {
            return M3ChipType.Combo;
        }
        return M3ChipType.None;
    }

    public M3ChipBonus GetSpecialSpawnBonus()
    {
        if (Type == M3TaskType.Web)
        {
            return M3ChipBonus.Web;
        }
        return M3ChipBonus.None;
    }

    public int GetSpecialSpawnParam1()
    {
        if(Type == M3TaskType.Frog)
        {
            return 2;
        }
        else if(Type == M3TaskType.TimerBomb)
        {
            M3ChipView chip;
            M3BonusView bonus;
            // TimerBomb takes Param1 from the stored chip view settings for a random chip with the
            // TimerBomb bonus.
            Match3Storage.GetChipParams(M3ChipType.Random, M3ChipBonus.TimerBomb, out chip, out bonus);
            return chip.Param1;
        }
        return 0;
    }
};
