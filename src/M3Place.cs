/*
 * Model of one board position that links its chip, its cell and two eight-entry neighbour arrays.
 * Collecting acts on the chip first and passes the hit to the cell. CollectCountByFunc estimates
 * how much a collect here would yield by asking the chip's collect function and every neighbour. A
 * _isCounted flag limits each place to one count per pass, and ClearCollectCount must reset it
 * before the next pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class M3Place
{
    public string Name;
    public M3Chip Chip;
    public M3Cell Cell;
    public M3Field Field;

    public M3Chip ChipData { get { return Chip; } }
    public M3Cell CellData { get { return Cell; } }

    /// <summary>
    /// True when the chip here has settled: nothing below it is empty for it to fall into.
    /// </summary>
    public bool IsStay
    {
        get
        {
            var down = MoveNeighbours[M3Field.DirS];
            // A neighbour with a negative Idx counts as having no cell below.
            return Chip.IsEmpty || !Chip.CanDrop || down.Idx < 0 || !down.Chip.IsEmpty;
        }
    }

    public int Idx;

    public bool IsCombined;

    public bool IsBotMode;

    public M3Place[] Neighbours = new M3Place[8];
    public M3Place[] MoveNeighbours = new M3Place[8];

    bool _isCounted = false;

    public void DoCollect(M3Field field)
    {
        // IsColor is read before collecting, because DoCollect may change the chip. The cell is
        // hit only if the chip was a color chip and DoCollect reported success.
        bool isColor = Chip.IsColor;

        if (Chip.DoCollect(field, Idx))
        {
            if(isColor)
            {
                DoCollectCell(field);
            }
        }
    }

    public void SendNeighboursOnCollectEvent(M3Field field)
    {
        for (int i = 0; i < Neighbours.Length; i++)
        {
            var n = Neighbours[i];
            // Every one of the eight slots must hold a place, because n.Chip is read without a
            // null check.
            n.Chip.OnNeighbourCollect(field, n.Idx, Idx);
        }
    }

    public void DoChipCollect(M3Field field)
    {
        Chip.DoCollectChip(field);
        DoCollectCell(field);
    }

    public void DoCollectCell(M3Field field)
    {
        // Simple cells have no collect behaviour and are skipped.
        if (Cell != null && Cell.Type != M3CellType.Simple)
        {
            Cell.OnCollect(field, Idx);
        }
    }

    public M3CmdItem Item
    {
        get
        {
            // An empty place reports uid 0.
            return new M3CmdItem(Idx,
                Chip.IsEmpty ? 0 : Chip.Uid);
        }
    }

    public bool IsSideNeighbour(M3Place place)
    {
        int idx = Array.IndexOf(Neighbours, place);
        // Even indices are side neighbours. IndexOf gives -1 when the place is absent, and -1 % 2
        // is -1 in C#, so a non-neighbour yields false.
        return idx % 2 == 0;
    }

    public bool IsSideMoveNeighbour(M3Place place)
    {
        int idx = Array.IndexOf(MoveNeighbours, place);
        return idx % 2 == 0;
    }

    public int CollectCountByFunc(M3Field field, M3ChipType type,
        M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        // A place reached again in the same pass, for example through two neighbours, adds 0.
        if (!_isCounted)
        {
            _isCounted = true;

            int res = Chip.HaveCollectFunc ? Chip.CollectFunc.Count(field, Idx, type, bonus, hidden, task, valid) : 0;

            // A place listed in valid adds one of its own.
            if (valid != null && valid.Contains(Idx))
            {
                res++;
            }

            for (int i = 0; i < Neighbours.Length; i++)
            {
                var n = Neighbours[i];
                res += n.Chip.NeighbourCollectCount(field, n.Idx, Idx, type, bonus, task, valid);
            }

            return res;
        }
        return 0;
    }

    public bool IsCountHidden()
    {
        // Reads cover ownership from the global GameData.Level, not from the field passed in
        // elsewhere.
        return Cell.Type == M3CellType.RunicPlate && Cell.Health > 0 && GameData.Level.Hidden[Idx] != -1;
    }

    public int CollectCount(bool checkType, bool checkBonus, M3Field field, M3ChipType type,
        M3ChipBonus bonus, bool hidden, M3TaskType task,
        List<int> valid)
    {
        if (!_isCounted)
        {
            _isCounted = true;

            int res = 0;

            return res;
        }
        return 0;
    }

    /// <summary>
    /// Must run on every place before a new counting pass, or places counted earlier return 0.
    /// </summary>
    public void ClearCollectCount()
    {
        _isCounted = false;
    }
};
