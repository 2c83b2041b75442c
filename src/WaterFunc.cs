/*
 * Moves water chains once per turn after the field settles: OnStart builds the chains of water
 * cells and sets each cell's health to 5. OnTurn registers MoveChains, which re-registers itself
 * while combos remain or the field is dynamic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class WaterFunc : IFieldFunc
{
    private readonly List<M3Chain> _rivers = new List<M3Chain>();

    public void OnStart(M3Field field)
    {
        Match3Helper.BuildChains(_rivers, field, M3CellType.Water);

        for (int i = 0; i < _rivers.Count; ++i)
        {
            for (int j = 0; j < _rivers[i].Places.Count; ++j)
                _rivers[i].Places[j].Cell.Health = 5;
        }
    }

    public void OnTurn(M3Field field)
    {
        field.AddWaiter(MoveChains, null, -1);
    }

    private void MoveChains(M3Field field, M3Place[] places, int cell)
    {
        if (field.CheckCombos() > 0 || field.IsDynamic)
        {
            field.AddWaiter(MoveChains, null, -1);
            return;
        }

        var cmd = (M3CmdMoveChain)null;

        // One lock-all move command takes every river of two or more places; if none qualifies, no
        // command is queued.
        for (int i = 0; i < _rivers.Count; ++i)
        {
            if (_rivers[i].Places.Count < 2)
                continue;

            if (cmd == null)
            {
                cmd = M3CmdQueue.Push<M3CmdMoveChain>(new M3CmdMoveChain());
                cmd.LockAll = true;
            }

            cmd.Setup(_rivers[i]);
        }

        if (cmd != null)
        {
            cmd.Process(field);
        }
    }

    public void SkipNextTurn()
    {
    }

    public void OnCellCollect(M3Field field, int cell)
    {

    }

    public void OnUpdate(M3Field field)
    {

    }
}
