/*
 * Decides when a chip may start falling and how fast it goes. CheckDelayCell runs whenever a new
 * target cell is chosen and looks at the chip already leaving that cell: it may hold this chip,
 * start it at once or set a short start-up delay. GetDelayTime counts that delay down each step
 * and passes time through only once the state is fall; Release, run at each step that begins at
 * rest, returns to wait with no delay set.
 */
using UnityEngine;

class ChipMover_Delay : MonoBehaviour
{
    public enum DELAY_STATE
    {
        wait,
        fall
    }

    protected Chip              selfChip;
    /// <summary>
    /// Below zero means no delay has been set yet, so GetDelayTime blocks movement.
    /// </summary>
    protected float             fallDelay                   = -1f;

    protected int               fallCellCount;
    protected float             fallDistance;
    protected DELAY_STATE       delayState;
    protected Chip              nextChip;

    public float kkk;
    public int                  FallCellCount { get { return fallCellCount; } }
    public DELAY_STATE          DelayState { get { return delayState; } }

    public float                FallDistance { get { return fallDistance; } set { fallDistance = value; } }
    // ============================================================================================================ FUNC
    float GetK(int _fallCellCount)
    {
        float progress = Mathf.InverseLerp
        (
            ConstChip_Move.fallVelocity_CellFrom,
            ConstChip_Move.fallVelocity_CellTo,
            _fallCellCount
        );

        return iTweenFunction.GetValue
        (
            ConstChip_Move.fallVelocity_Curve,
            1f,
            ConstChip_Move.fallVelocity_K,
            progress
        );
    }
    public float GetSpeed()
    {
        // Fall speed grows with distance fallen: progress runs from 0 at one cell height (70
        // units) to 1 at three (210), so 140 units gives 0.5; the factor from the easing curve
        // then scales fallSpeed × cell height, which is 476 units/s at factor 1.
        float progress = Mathf.InverseLerp
        (
            ConstChip_Move.fallVelocity_CellFrom * ConstCells.cellSize.y,
            ConstChip_Move.fallVelocity_CellTo * ConstCells.cellSize.y,
            fallDistance
        );
        
        kkk = iTweenFunction.GetValue
        (
            ConstChip_Move.fallVelocity_Curve,
            1f,
            ConstChip_Move.fallVelocity_K,
            progress
        );

        return ConstChip_Move.fallSpeed * kkk * ConstCells.cellSize.y;
    }
    public float GetSpeed(int _fallCellCount, float t)
    {
        // A negative count uses the stored one and zero counts as one; the result blends linearly
        // by t between the speeds for one cell less and for this count.
        if (_fallCellCount < 0)
            _fallCellCount      = fallCellCount;

        if (_fallCellCount == 0)
            _fallCellCount      = 1;

        float fallSpeed         = ConstChip_Move.fallSpeed;

        float one               = fallSpeed * GetK(_fallCellCount - 1);
        float two               = fallSpeed * GetK(_fallCellCount);

        return iTweenFunction
            .GetValue(iTween.EaseType.linear, one, two, t) * ConstCells.cellSize.y;
    }

    float GetDelayStay(Cell cellToMove)
    {
        float koeff             = 1f;

        // A change of column means a diagonal move, which is √2 cells long.
        bool diag               = selfChip.script_ChipHistory.GetCellCur().CellX != cellToMove.CellX;

        if (diag)
            koeff               = Mathf.Sqrt(2f);

        float time1             = koeff / ConstChip_Move.fallSpeed;
        // The wait tops up the move's own duration to that of a diagonal: with the shown defaults
        // a straight move waits √2/6.8 − 1/6.8 ≈ 0.061 s and a diagonal one none; negatives are
        // clamped to zero.
        float time2             = Mathf.Sqrt(2f) / ConstChip_Move.fallSpeed * ConstChip_Move.fallDelay_K - time1;

        if (time2 < 0f)
            time2 = 0f;

        return time2;
    }
    // ============================================================================================================ FUNC STEEP
    public float GetDelayTime(Cell cellToMove, float iterationDeltaTime, ChipMover.MOVE_STATE prevMoveState)
    {
        if (selfChip.script_ChipSwipe.SwipeState != SwipeState.None)
            fallDelay           = 0f;

        if (fallDelay < 0f)
            return -1f;

        if (delayState == DELAY_STATE.fall)
            return iterationDeltaTime;

        fallDelay               -= iterationDeltaTime;

        if (fallDelay > 0f)
            return -1f;
        // A remainder under a microsecond is set to exactly zero, so the fall starts on the next
        // step rather than with a vanishingly small leftover.
        if (fallDelay > -0.000001f)
        {
            fallDelay           = 0f;
            return -1f;
        }

        // The overshoot past zero is the time left for moving: a delay of 0.01 s and a 1/60 s step
        // leave about 0.0067 s.
        float result            = -fallDelay;

        delayState              = DELAY_STATE.fall;
        fallDelay               = 0f;

        if (ConstChip_Move.isTrainAlg)
            if (nextChip != null)
                fallDistance    = nextChip.script_ChipMover.script_MoverDelay.FallDistance;

        if (prevMoveState != ChipMover.MOVE_STATE.move)
            selfChip.BounceStop();

        return result;
    }
    public bool CheckDelayCell(Cell cellToMove, ChipMover.MOVE_STATE prevMoveState)
    {
        // Counts every target cell chosen since the last Release, that is, the cells of the
        // current fall.
        fallCellCount++;

        if (cellToMove == null)
            return true;

        nextChip                = cellToMove.script_CellHistory.GetChipPrev();

        // With no chip leaving the target, or one that is not moving, there is nothing to follow,
        // so the fall starts at once.
        if (nextChip == null || nextChip.script_ChipMover.MoveState != ChipMover.MOVE_STATE.move)
        {
            delayState          = DELAY_STATE.fall;
            fallDelay           = 0f;
            return false;
        }

        if (nextChip.script_ChipMover.script_MoverDelay.DelayState == DELAY_STATE.wait)
            return true;

        fallDelay               = 0f;

        // A chip already moving when it picked this cell keeps falling without a pause; only a
        // chip starting from rest gets the delay below.
        if (prevMoveState != ChipMover.MOVE_STATE.stay)
        {
            delayState          = DELAY_STATE.fall;
            return false;
        }

        fallDelay               = GetDelayStay(cellToMove);
        if (selfChip.script_ChipHistory.GetCellStay().cellType == Cell.CELL_TYPE.respound)
        {
            if (nextChip.script_ChipMover.script_MoverDelay.FallCellCount == 1)
            {
                fallCellCount   = nextChip.script_ChipMover.script_MoverDelay.FallCellCount;
                fallDelay       = GetDelayStay(cellToMove);
                fallCellCount--;
            }
        }
        else if (prevMoveState == ChipMover.MOVE_STATE.stay)
        {
            if (nextChip.script_ChipMover.script_MoverDelay.FallCellCount > 1)
            {
                delayState      = DELAY_STATE.fall;
                fallDelay       = 0f;
                return false;
            }
        }

        return false;
    }
    public void Release()
    {
        delayState              = DELAY_STATE.wait;
        fallDelay               = -1f;
        fallCellCount           = 0;
        fallDistance            = 0f;
        nextChip                = null;
    }
    // ============================================================================================================ INIT
    public void Init(Chip _selfChip)
    {
        selfChip                = _selfChip;
    }
}
