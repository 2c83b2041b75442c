/*
 * Moves road characters along road chains. At start it builds the chains from road cells and gives
 * each road cell 5 health. A collect on the next cell of a character's road marks the character
 * busy and swipes it forward. After each drop, a character standing on the last cell of its road
 * is destroyed with a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal class RoadFunc : IFieldFunc, INeighbourFunc
{
    private readonly List<M3Chain> _roads = new List<M3Chain>();

    public bool NeedAllLock => false;

    public void OnStart(M3Field field)
    {
        Match3HelperChains.BuildChains(_roads, field.State, M3CellType.Road, field.Level);
        for (var i = 0; i < _roads.Count; ++i)
        {
            for (var j = 0; j < _roads[i].Places.Count; ++j)
            {
                _roads[i].Places[j].CellData.Health = 5;
            }
        }
    }

    /// <summary>
    /// Returns the list itself, so callers see and share the same chains this class updates.
    /// </summary>
    public List<M3Chain> GetRoads()
    {
        return _roads;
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
        for (var i = 0; i < M3Field.Size; ++i)
        {
            var place = field.Place(i);
            // Only idle road characters outside zones are checked.
            if (
                place.ChipData != null &&
                place.ChipData.Type == M3ChipType.RoadChar &&
                !place.Chip.IsBusy &&
                place.ChipData.Zone <= 0
            )
            {
                // data holds the index of the road the character is on, and key holds its position
                // in that road.
                var data = -1;
                var key = -1;
                for (var j = 0; j < _roads.Count; ++j)
                {
                    key = _roads[j].FindPlace(place);
                    if (key != -1)
                    {
                        data = j;
                        break;
                    }
                }

                // On a 5-place road, the character is finished when key is 4.
                if (data != -1 && key == _roads[data].Places.Count - 1)
                {
                    // Cell health is set to zero before the chip is damaged.
                    place.CellData.Health = 0;
                    place.Chip.DoDamage(place, 0.0f);
                    AudioManager.Instance.PlayExternalSound("m3_road_destroy", false, 0.0f, 4);
                }
            }
        }
    }

    public void OnNeighbourCollect(M3Place place, M3Place neighbour, float delay)
    {
    }

    // A collect on the next road cell is the damage that moves the character.
    public void OnNeighbour(M3Field field, int cell, int neighbour) => OnNeighbourDamage(field.Place(cell), field.Place(neighbour), 0f);

    public void OnNeighbourDamage(M3Place place, M3Place neighbour, float delay)
    {
        if (place.ChipData == null || place.ChipData.Type != M3ChipType.RoadChar)
        {
            return;
        }

        // A busy character or one inside a zone ignores the collect.
        if (place.Chip.IsBusy || place.ChipData.Zone > 0)
        {
            return;
        }

        var roadIndex = -1;
        var roadPtr = -1;
        for (var i = 0; i < _roads.Count; ++i)
        {
            roadPtr = _roads[i].FindPlace(place);
            if (roadPtr != -1)
            {
                roadIndex = i;
                break;
            }
        }

        // A character with no road is only reported in the editor; elsewhere it is silently
        // ignored.
        if (roadIndex == -1)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Road character miss road " + place.Idx);
            }

            return;
        }

        if (roadPtr < _roads[roadIndex].Places.Count - 1)
        {
            var placeNext = _roads[roadIndex].Places[roadPtr + 1];
            // Only a collect on the next place along the road moves the character; collects behind
            // it or beside it do nothing.
            if (placeNext == neighbour)
            {
                GameWnd.Field.DecreaseRoad(roadIndex);
                place.CellData.Health = 0;
                // The character stays busy for the wait plus four swipe durations, covering both
                // the delay and the move.
                place.Chip.ForceBusy(delay + ConstChip_Move.swipeTime * 4.0f);
                // The swipe starts at 95% of the delay, so with a delay of 0.2 it begins at 0.19
                // s.
                new TweenWait(
                    delay * 0.95f,
                    () =>
                    {
                        place.Chip.DdChip.script_ChipSwipe.MoveTo(
                            place.Cell.DdCell,
                            placeNext.Cell.DdCell,
                            SwipeState.Booster
                        );
                        AudioManager.Instance.PlayExternalSound("m3_road_move", false, 0.0f, 4);
                    }
                ).DoAlive();
            }
        }
    }

    public int Count(
        M3Field field,
        int cell,
        int neighbour,
        M3ChipType type,
        M3ChipBonus bonus,
        M3TaskType task,
        List<int> valid
    )
    {
        return 0;
    }
}
