using UnityEngine;

/// <summary>
/// Turns the player's swipes into chip moves: a swap that makes a combo goes one way, any other
/// goes and comes back.
/// </summary>
class FieldSteepController : MonoBehaviour
{
    public static FieldSteepController instance;

    // ============================================================================================================ FUNC
    /// <summary>
    /// Ignored while the chip moves (no cell) or toward a cell off the field, a spawn cell or a space.
    /// </summary>
    public void Swipe(Chip chip, Cell cellFrom, Cell cellTo)
    {
        if (cellFrom == null || cellTo == null || cellTo.cellType != Cell.CELL_TYPE.free)
            return;

        bool isCombo            = GameWnd.Field.Field.HaveCombosAfterSwap(cellFrom.Place.Idx, cellTo.Place.Idx);

        chip.script_ChipSwipe.SwipeStart(cellFrom, cellTo, isCombo ? SwipeState.Oneway : SwipeState.Forward);
    }
    public void CheckCombination()
    {
        Field.instance.CheckCombos();
        Field.instance.SteepUpdate();
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
}
