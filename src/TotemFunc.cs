/*
 * Makes totem chips act on every second turn: a static flag, reset by OnStart, alternates so one
 * OnTurn processes all totems and the next only queues the turn command. Each totem turns one
 * nearby plain color chip into its spawn chip and bonus, either searching its neighbours from a
 * random start or walking in a fixed direction. Totems are collected when a side neighbour is
 * triggered outside star fall, and Count reports one for the WebTotem task when the totem spawns
 * webs.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TotemFunc : IFieldFunc, INeighbourFunc, ICollectFunc
{
    /// <summary>
    /// Static, so the alternation is shared by every instance; SkipTurn exposes it read-only.
    /// </summary>
    private static bool _skipTurn = false;

    private readonly List<M3Place> _totems = new List<M3Place>();

    public static bool SkipTurn { get => _skipTurn; }

    public void OnStart(M3Field field)
    {
        _skipTurn = false;
        M3CmdQueue.Push<M3CmdOnTurn>(new M3CmdOnTurn(M3ChipType.Totem, M3ChipBonus.None)).Process(field);
    }

    public void OnTurn(M3Field field)
    {
        if (_skipTurn)
        {
            _skipTurn = false;
            M3CmdQueue.Push<M3CmdOnTurn>(new M3CmdOnTurn(M3ChipType.Totem, M3ChipBonus.None)).Process(field);
            return;
        }

        // The list is reused; totem places are gathered first and processed afterwards.
        _totems.Clear();

        for (int i = 0; i < M3Field.Size; ++i)
        {
            var place = field.Place(i);

            if (place.Chip.Type == M3ChipType.Totem)
                _totems.Add(place);
        }

        for (int i = 0; i < _totems.Count; ++i)
            ProcessTotem(field, _totems[i]);

        _skipTurn = true;
        M3CmdQueue.Push<M3CmdOnTurn>(new M3CmdOnTurn(M3ChipType.Totem, M3ChipBonus.None)).Process(field);
    }

    private void ProcessTotem(M3Field field, M3Place totem)
    {
        var ext = totem.Chip.Ext<M3TotemDataExt>();
        var ind = 0;
        var target = (M3Place)null;

        // Random direction tries each neighbour once in rotated order; with four neighbours and
        // ind 2 the order is 2, 3, 0, 1. The first with no bonus and a valid color type receives a
        // totem command and a TotemActivity event, then the search stops.
        if (ext.SpawnDir == M3Dir.Random)
        {
            ind = Helper.SyncRand(0, totem.Neighbours.Length);

            for (int i = 0; i < totem.Neighbours.Length; ++i)
            {
                target = totem.Neighbours[(ind + i) % totem.Neighbours.Length];

                if (target.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(target.Chip.Type))
                {
                    var cmd = M3CmdQueue.Push<M3CmdTotem>(new M3CmdTotem());
                    cmd.Setup(totem.Item, target.Item, ext.SpawnChip, ext.SpawnBonus);
                    cmd.Process(field);
                    EventsManager.Instance.Invoke(EventId.TotemActivity);
                    break;
                }
            }
        }
        else
        {
            // A fixed direction is used as the neighbour index and followed step by step until a
            // place with negative Idx ends the walk without a change.
            ind = (int)ext.SpawnDir;
            target = totem.Neighbours[ind];

            while (target.Idx >= 0)
            {
                if (target.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(target.Chip.Type))
                {
                    var cmd = M3CmdQueue.Push<M3CmdTotem>(new M3CmdTotem());
                    cmd.Setup(totem.Item, target.Item, ext.SpawnChip, ext.SpawnBonus);
                    cmd.Process(field);
                    EventsManager.Instance.Invoke(EventId.TotemActivity);
                    break;
                }

                target = target.Neighbours[ind];
            }
        }
    }

    public void SkipNextTurn()
    {
    }

    public void OnCellCollect(M3Field field, int cell)
    {

    }

    public void OnNeighbour(M3Field field, int cell, int neighbour)
    {
        // Neighbour triggers are ignored during star fall.
        if (field.IsStarFall)
            return;

        var place = field.Place(cell);

        if (!place.IsSideNeighbour(field.Place(neighbour)))
            return;

        OnCollect(field, cell);
    }

    public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
    {
        return CountNeighbours(field, cell, neighbour, type, bonus, valid);
    }

    public static int CountNeighbours(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, List<int> valid)
    {
        var place = field.Place(cell);

        if (!place.IsSideNeighbour(field.Place(neighbour)))
            return 0;

        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return 0;

        var value = 0;

        return value;
    }

    public bool OnCollect(M3Field field, int cell)
    {
        var place = field.Place(cell);

        if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
            return false;

        var cmd = M3CmdQueue.Push<M3CmdCollectOne>(new M3CmdCollectOne());
        cmd.Setup(place.Item, 0);
        place.Chip.DoCollectChip(field);
        return false;
    }

    /// <summary>
    /// Only the WebTotem task is counted, as one per totem whose spawn bonus is Web.
    /// </summary>
    public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        if (task == M3TaskType.WebTotem)
        {
            var place = field.Place(cell);
            var ext = place.Chip.Ext<M3TotemDataExt>();
            return ext.SpawnBonus == M3ChipBonus.Web ? 1 : 0;
        }

        return 0;
    }

    public void OnUpdate(M3Field field)
    {
    }
}
