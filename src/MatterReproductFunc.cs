/*
 * Grows matter cells each turn. It skips the turn if flagged, and waits until the field is static.
 * It then makes two growth attempts: each either spreads matter from an existing matter cell to a
 * neighbour, or upgrades a random rootable chip on matter to a matter root. Damage routed here and
 * SkipNextTurn both set the flag that skips the next turn's growth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MatterReproductFunc : IDoDamageFunc, IFieldFunc
{
    /// <summary>
    /// Set by damage or SkipNextTurn, cleared at start, and consumed by the next OnTurn.
    /// </summary>
    bool _skipNextTurn;
    public bool NeedAllLock => false;

    public void OnStart(M3Field field)
    {
        _skipNextTurn = false;
    }

    public void OnTurn(M3Field field)
    {
        if (_skipNextTurn)
        {
            _skipNextTurn = false;
            return;
        }

        if (GameData.IsComplete)
        {
            return;
        }

        // OnTurn retries every 0.05 s with the same field until the field is static, and only then
        // grows.
        if (!GameWnd.Field.IsStatic())
        {
            // Если карта еще падает, то ждем пока все остановится перед ростом
            new TweenWait(
                0.05f,
                () => OnTurn(field)
            ).DoAlive();
            return;
        }

        var matters = new List<int>(M3Field.Size);
        Match3Helper.GetCellsWith(field, M3ChipType.None, M3ChipBonus.None, M3CellType.Matter, matters);
        if (matters.Count == 0)
        {
            return;
        }

        // Root candidates are matter places whose chip can be rooted and is not busy.
        var roots = new List<M3Place>();
        for (var i = 0; i < matters.Count; ++i)
        {
            var place = field.Place(matters[i]);
            if (place.ChipData != null
                && place.ChipData.CanBeRooted
                && place.Chip != null
                && !place.Chip.IsBusy)
            {
                roots.Add(place);
            }
        }

        for (var i = 0; i < 2; ++i)
        {
            // With 10 matter cells of which 4 are roots, the chance is 0.3 + 0.7 * 6 / 10 = 0.72,
            // or 720 out of 1000. When every matter cell is a root, it drops to 300.
            var probability = UnityEngine.Mathf.RoundToInt(1000.0f *
                (0.3f + 0.7f * (matters.Count - roots.Count) / matters.Count));
            // With no root candidates, spreading is always attempted.
            if (roots.Count == 0 || Helper.SyncRand(1000, 0) < probability)
            {
                if (FindReproductTarget(field, matters, out var from, out var to))
                {
                    GameWnd.Field.DoReproduct(from, to, M3ChipType.None, M3ChipBonus.None, M3CellType.Matter);
                    // The newly grown place joins both lists, so the second attempt can spread
                    // from it or root it.
                    matters.Add(to.Idx);
                    roots.Add(to);
                    continue;
                }
            }

            // This runs when spreading was not chosen or found no target. The chosen place is
            // removed from roots so the second attempt cannot upgrade it again.
            if (roots.Count > 0)
            {
                var place = roots[Helper.SyncRand(roots.Count, 0)];
                var chipData = new M3Chip();
                chipData.Type = place.ChipData.Type;
                chipData.Health = place.ChipData.Health;
                chipData.Bonus = M3ChipBonus.MatterRoot;
                chipData.BonusHealth = 1;
                chipData.Param1 = place.ChipData.Param1;
                chipData.CurParam1 = place.ChipData.CurParam1;
                chipData.OnSpawn();
                GameWnd.Field.DoUpgradeChip(place, chipData);
                roots.Remove(place);
            }
        }
    }

    bool FindReproductTarget(M3Field field, List<int> items, out M3Place from, out M3Place to)
    {
        from = null;
        to = null;

        // At least 20 random picks are tried, or one per matter cell when there are more than 20.
        for (int i = 0, count = UnityEngine.Mathf.Max(20, items.Count); i < count; ++i)
        {
            var index = Helper.SyncRand(0, items.Count);
            var place = field.Place(items[index]);
            var neighbour = Match3Helper.GetRandomNeighbourForRooting(place);
            if (neighbour != null)
            {
                to = neighbour;
                from = place;
                break;
            }
        }

        // If the random picks all fail, every matter cell is tried in order before giving up.
        if (to == null)
        {
            for (var i = 0; i < items.Count; ++i)
            {
                var place = field.Place(items[i]);
                var neighbour = Match3Helper.GetRandomNeighbourForRooting(place);
                if (neighbour != null)
                {
                    to = neighbour;
                    from = place;
                    break;
                }
            }
        }

        return from != null && to != null;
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

    public void OnDrop(M3Field field)
    {
    }

    public bool NeedDoChipDamage => true;

    public void DoPreDamage(M3Place place, float delay)
    {
    }

    public void DoAfterDamage(M3Place place, float delay)
    {
        // Damage to this chip cancels the next turn's growth.
        _skipNextTurn = true;
    }
}
