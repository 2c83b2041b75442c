/*
 * Turns a swipe gesture on the chip into a swap request: the direction becomes a one-cell offset
 * from the chip's resting cell, and the cell pair goes to FieldSteepController. Init registers the
 * touch object with TouchController and Remove unregisters it.
 */
using UnityEngine;

class ChipTouch : ChipHelper, ITouchObject_Swipe
{
    public TouchObject script_TouchObject;

    public void OnTouch_Swipe(TouchObject obj, TouchObject_Swipe.SWIPE_DIRECTION swipeDirection)
    {
        int dX = 0, dY = 0;
        switch (swipeDirection)
        {
            case TouchObject_Swipe.SWIPE_DIRECTION.Down:
                dY = -1;
                break;
            case TouchObject_Swipe.SWIPE_DIRECTION.Left:
                dX = -1;
                break;
            case TouchObject_Swipe.SWIPE_DIRECTION.Right:
                dX = 1;
                break;
            case TouchObject_Swipe.SWIPE_DIRECTION.Up:
                dY = 1;
                break;
        }

        // Any other direction gives no offset and is ignored; up is +1 on y and right is +1 on x.
        if (dX == 0 && dY == 0)
            return;

        Cell curCell = selfChip.script_ChipHistory.GetCellStay();
        Cell nextCell = CellsController.instance.GetCell(curCell, dX, dY);

        FieldSteepController.instance.Swipe(selfChip, curCell, nextCell);
    }
    // ============================================================================================================ FUNC
    public void Remove()
    {
        TouchController.instance.RemoveObject(script_TouchObject);
    }
    // ============================================================================================================ INIT
    protected override void Init_Virtual()
    {
        TouchController.instance.AddObject(script_TouchObject);
    }
}
