/*
 * Tracks garland chains. At start it builds the chains and numbers each link by its position.
 * After each drop it finds the first chain whose garland views are all lit, destroys its links one
 * after another and forgets that chain.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GarlandFieldFunc : IFieldFunc
{
    private readonly List<M3Chain> _garlands = new List<M3Chain>();

    public bool NeedAllLock => false;

    public void OnStart(M3Field field)
    {
        Match3HelperChains.BuildChains(_garlands, field.State, M3ChipType.Garland, field.Level);
        for (var i = 0; i < _garlands.Count; ++i)
        {
            for (var j = 0; j < _garlands[i].Places.Count; ++j)
            {
                // Links are numbered from 1, so the third place in a chain gets 3.
                _garlands[i].Places[j].ChipData.CurParam1 = j + 1;
            }
        }
    }

    public void OnTurn(
        M3Field field
    )
    {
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

    public void OnDrop(M3Field field)
    {
        const float destroyDelay = 0.05f;

        for (var i = 0; i < _garlands.Count; ++i)
        {
            var isLighting = true;
            for (var j = 0; j < _garlands[i].Places.Count; ++j)
            {
                // Every chain place is cast to M3GarlandView, so each must still hold a garland
                // view when the drop happens.
                if (!((M3GarlandView)GameWnd.Field.Place(_garlands[i].Places[j].Idx).Chip).IsLighting)
                {
                    isLighting = false;
                    break;
                }
            }

            if (isLighting)
            {
                // Links are staggered by 0.05 s, so links 0, 1 and 2 go at 0, 0.05 and 0.1 s.
                for (var j = 0; j < _garlands[i].Places.Count; ++j)
                {
                    ((M3GarlandView)GameWnd.Field.Place(_garlands[i].Places[j].Idx).Chip).DoDestroyChain(_garlands[i].Places[j], destroyDelay * j, 0.0f);
                }

                // Breaking right after the removal clears at most one chain per drop and avoids
                // looping over the shifted list.
                _garlands.RemoveAt(i);
                break;
            }
        }
    }
}
