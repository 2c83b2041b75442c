/*
 * Field handler that spreads a chip kind or bonus once per turn. OnTurn gathers cells holding the
 * configured chip and bonus and picks a source plus a target neighbour that is not an emitter. If
 * a pair is found, it pushes an M3CmdReproduct and processes it immediately. SkipNextTurn
 * suppresses exactly one following OnTurn. One instance can be registered under several FuncFabric
 * keys, so the skip applies to all of them.
 */
using System.Collections.Generic;
using UnityEngine;

// field function for reproduction
internal class ReproductionFunc : IFieldFunc
{
    private readonly M3ChipType _chip;
    private readonly M3ChipBonus _bonus;
    /// <summary>
    /// Set by SkipNextTurn and consumed by the next OnTurn.
    /// </summary>
    private bool _skipNextTurn;
    public ReproductionFunc(M3ChipType chip, M3ChipBonus bonus)
    {
        _chip = chip;
        _bonus = bonus;
    }

    public void OnStart(M3Field field)
    {
        
    }

    public void OnTurn(M3Field field)
    {
        if (_skipNextTurn)
        {
            _skipNextTurn = false;
            return;
        }
        
        var poss = new List<int>(M3Field.Size);
        Match3Helper.GetCellsWith(field, _chip, _bonus, poss);
        if (poss.Count == 0)
            return;

        M3Place pStart = null;
        M3Place pEnd = null;
        // The try count is the larger of 20 and the number of sources. With 3 sources it tries 20
        // random picks; with 50 it tries 50.
        for (int i = 0, ix = Mathf.Max(20, poss.Count); i < ix; i++)
        {
            var oix = Helper.SyncRand(0, poss.Count);
            var p = field.Place(poss[oix]);
            var p2 = Match3Helper.GetRandomCrystalNeighbour(p);
            if (p2 != null && !field.IsEmmiter(p2.Idx))
            {
                pEnd = p2;
                pStart = p;
                break;
            }
        }
        
        if (pEnd == null)
        {
            // Fallback: checks each source in order, still using GetRandomCrystalNeighbour.
            for (int i = 0; i < poss.Count; i++)
            {
                var p = field.Place(poss[i]);
                var p2 = Match3Helper.GetRandomCrystalNeighbour(p);
                if (p2 != null && !field.IsEmmiter(p2.Idx))
                {
                    pEnd = p2;
                    pStart = p;
                    break;
                }
            }   
        }

        if (pEnd == null)
        {
            for (int i = 0; i < poss.Count; i++)
            {
                var p = field.Place(poss[i]);
                // Last fallback: steps through the even indices of Neighbours only, accepting a
                // destructible colour chip with no bonus.
                for (int j = 0; j < p.Neighbours.Length; j += 2)
                {
                    var n = p.Neighbours[j];
                    if (n != null && !field.IsEmmiter(n.Idx) && n.Chip.CanBeDestroy && n.Chip.IsColor
                        && n.Chip.Bonus == M3ChipBonus.None)
                    {
                        pEnd = n;
                        pStart = p;
                        break;
                    }
                }
            }
        }
        
        if (pEnd != null)
        {
            var f = M3CmdQueue.Push(new M3CmdReproduct());
            // With chip None, as in the ColorRoots setup, the target keeps its own chip type and
            // gains the configured bonus.
            if (_chip == M3ChipType.None)
            {
                f.Setup(pStart.Item, pEnd.Item, pEnd.Chip.Type, _bonus, 0);
            }
            else
            {
                f.Setup(pStart.Item, pEnd.Item, _chip, _bonus, 0);
            }
            
            // Processed here directly, right after being queued.
            f.Process(field);
        }
    }

    public void SkipNextTurn()
    {
        _skipNextTurn = true;
    }

    public void OnCellCollect(M3Field field, int cell)
    {
        
    }

    public void OnUpdate(M3Field field)
    {

    }
}
