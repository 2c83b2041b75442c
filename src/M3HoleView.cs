/*
 * Chip view that, when set up on a water cell, hides that cell's stage and its own tile map.
 */
using UnityEngine;

internal class M3HoleView : M3ChipView
{
    public override void Setup(M3PlaceView place, M3Chip chip)
    {
        base.Setup(place, chip);

        if (place != null && place.Cell.Type == M3CellType.Water)
        {
            place.Cell.HideStage();
            if (_tiles != null)
            {
                _tiles.Visible = false;
            }
        }
    }

}
