/*
 * Snail chip. On each turn, an idle, settled snail outside a zone swaps places with the movable
 * chip in its north move neighbour.
 */
using UnityEngine;

internal class SnailFunc : ThingFunc, IOnTurnFunc
{
    public void OnTurn(M3Place place)
    {
        // Places with an index below Width form a single row, and the snail does not move from
        // that row.
        if (place.Idx < M3Field.Width)
        {
            return;
        }

        if (place.Chip.IsBusy || (place.ChipData.Zone > 0) || !place.IsStay)
        {
            return;
        }

        var neighbour = place.MoveNeighbours[M3Field.DirN];
        if ((neighbour.Chip != null) &&
            (neighbour.ChipData != null) &&
            neighbour.ChipData.CanMove)
        {
            place.Chip.DdChip.script_ChipSwipe.SwipeStart(
                place.Cell.DdCell,
                neighbour.Cell.DdCell,
                SwipeState.Booster
            );
            // The view swipe is started first, then the swap itself is run through the chip's
            // OnSwap.
            place.Chip.OnSwap(place.Field, place.Idx, neighbour.Idx);
            AudioManager.Instance.PlayExternalSound("m3_snail_move", false, 0.0f, 1);
        }
    }
}
