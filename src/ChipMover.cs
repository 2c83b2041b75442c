/*
 * Moves a chip cell by cell in fixed simulation steps, using the states stay, move and locked.
 * Each SteepUpdate spends the step's time in a loop: with no target it asks ChipsSteep for the
 * next cell, lets ChipMover_Delay hold or shorten the time, advances the position with
 * IterationUpdate, and on arrival goes back to stay and spends any leftover time on a further
 * cell. It returns true when the chip moved, waited or just landed and false when idle, blocked or
 * locked; swipe endings are handled once the loop breaks.
 */
using UnityEngine;

class ChipMover : ChipHelper
{
    public enum MOVE_STATE
    {
        stay,
        move,
        locked,
    }

    public Transform            moveTransform;

    public ChipMover_Delay      script_MoverDelay;
    protected float             stayStateTime;

    public MOVE_STATE           moveState;

    public MOVE_STATE           prevMoveState;

    /// <summary>
    /// Distance covered toward the current target and the matching 0..1 fraction of the segment;
    /// both are reset on arrival and at each step that starts in stay.
    /// </summary>
    public float                cellMoveDistance;
    public float                cellMoveProgress;

    public MOVE_STATE           MoveState { get { return moveState; } set { moveState = value; } }
    public MOVE_STATE           PrevMoveState { get { return prevMoveState; } }

    public float                StayStateTime { get { return stayStateTime; } }
    // ============================================================================================================ FUNC PRIV
    void Awake()
    {
        script_MoverDelay       = gameObject.AddComponent<ChipMover_Delay>();
        moveTransform           = transform;
    }
    float GetMoveSpeed()
    {
        // During any swipe the view's swap speed applies instead of the accelerating fall speed.
        if (selfChip.script_ChipSwipe.SwipeState != SwipeState.None)
            return selfChip.View.SwapSpeed;

        return script_MoverDelay.GetSpeed();
    }
    float IterationUpdate(float iterationDeltaTime, ref Cell nextCell)
    {
        // The newest history entry is the target, so the one before it is the cell the chip is
        // leaving.
        Cell curCell            = selfChip.script_ChipHistory.GetCellPrev();

        float speed             = GetMoveSpeed() * iterationDeltaTime;
        float moveDistance      = Vector2.Distance(moveTransform.localPosition, nextCell._transform.localPosition);

        // Both values are rounded to six decimals so float noise cannot leave a tiny remaining
        // distance; a zero speed returns no leftover, which also keeps the division below from
        // running.
        moveDistance            = Mathf.Round(moveDistance * 1000000f) / 1000000f;
        speed                   = Mathf.Round(speed * 1000000f) / 1000000f;

        if (speed == 0f)
            return 0f;

        float stepDistance      = speed;
        if (moveDistance < speed)
        {
            stepDistance        = moveDistance;
            cellMoveProgress    = 1f;
        }
        else
        {
            cellMoveDistance    += stepDistance;
            cellMoveProgress    = Mathf.InverseLerp
            (
                0f,
                Vector2.Distance
                (
                    curCell._transform.localPosition,
                    nextCell._transform.localPosition
                ),
                cellMoveDistance
            );
        }

        script_MoverDelay.FallDistance += stepDistance;

        // Leftover time is the part of the step not needed: at 476 units/s a 1/60 s step is about
        // 7.93 units, and with 3 units left (1/60) × (1 − 3/7.93) ≈ 0.0104 s goes on to the next
        // cell; without arrival this is 0.
        float result            = iterationDeltaTime * (1f - stepDistance / speed);

        Vector3 vec             = moveTransform.localPosition;
        vec                     = new Vector3
        (
            Mathf.Lerp
            (
                curCell._transform.localPosition.x,
                nextCell._transform.localPosition.x,
                cellMoveProgress
            ),
            Mathf.Lerp
            (
                curCell._transform.localPosition.y,
                nextCell._transform.localPosition.y,
                cellMoveProgress
            ),
            moveTransform.localPosition.z
        );

        if (cellMoveProgress == 1f)
        {
            selfChip.script_ChipHistory.SetCellStay(nextCell);
            nextCell            = null;
        }

        moveTransform.localPosition = vec;

        return result;
    }
    // ============================================================================================================ FUNC STEEP
    public bool SteepUpdate(float iterationDeltaTime)
    {
        // prevMoveState keeps the state from before this step; it decides the landing bounce and
        // the delay rules.
        prevMoveState = moveState;

        if (selfChip.View.IsBusy && selfChip.script_ChipSwipe.SwipeState == SwipeState.None)
            return true;

        if (moveState == MOVE_STATE.locked)
            return false;

        Cell cellNext           = selfChip.script_ChipHistory.GetCellNext();
        Cell cellEnd;

        if (moveState == MOVE_STATE.stay)
        {
            // A step that starts at rest resets segment progress and the fall delay, and snaps the
            // chip onto its cell.
            cellMoveDistance    = cellMoveProgress = 0f;
            script_MoverDelay.Release();

            moveTransform.localPosition = selfChip.script_ChipHistory.GetCellCur()._transform.localPosition;
        }

        int loopNum             = 0;

        cellEnd                 = null;
        SwipeState swipeState;
        while (true)
        {
            loopNum++;

            // The pass count is capped at 99, with an error logged at 80, so one step cannot loop
            // without end.
            if (loopNum > 99)
                return true;
            if (loopNum == 80)
                Debug.LogError("WD!!");

            swipeState          = selfChip.script_ChipSwipe.SwipeState;

            if (cellNext == null)
            {
                if (swipeState != SwipeState.None)
                    return true;

                if (selfChip.View.CanDrop == false)
                    return false;
                if (selfChip.View.ChipData.Zone > 0)
                    return false;

                // GetCellStay returns the newest entry only because moveState is not move here,
                // either from the start of the step or from the arrival below.
                Cell cellStay       = selfChip.script_ChipHistory.GetCellStay();
                cellNext            = ChipsSteep.instance.GetCellNext(selfChip, cellStay, out cellEnd);

                if (cellNext == null)
                {
                    moveState       = MOVE_STATE.stay;

                    // Only the first step without a next cell after moving records the rest time
                    // and bounces; later idle steps return false.
                    if (prevMoveState != MOVE_STATE.stay)
                    {
                        stayStateTime   = Time.timeSinceLevelLoad;
                        selfChip.BounceStart();
                        return true;
                    }

                    return false;
                }

                // A true result means the chip must wait for the chip ahead, so it keeps its cell
                // this step.
                if (script_MoverDelay.CheckDelayCell(cellNext, prevMoveState))
                    return true;
                selfChip.script_ChipHistory.GetCellCur().script_CellHistory.SetChipRelease(selfChip);

                MoveToNext(cellNext, cellEnd);

                selfChip.View.OnDrop();
            }

            iterationDeltaTime      = script_MoverDelay.GetDelayTime(cellNext, iterationDeltaTime, prevMoveState);
            if (iterationDeltaTime <= 0f)
                return true;

            iterationDeltaTime      = IterationUpdate(iterationDeltaTime, ref cellNext);
            if (cellNext == null)
            {
                // After arrival the loop goes on with the leftover time and looks for a further
                // cell, unless a swipe is running, which ends at its first cell.
                moveState           = MOVE_STATE.stay;
                stayStateTime       = Time.timeSinceLevelLoad;
                cellMoveDistance    = cellMoveProgress = 0f;

                if (swipeState != SwipeState.None)
                    break;
            }
        }

        if (swipeState == SwipeState.Booster || swipeState == SwipeState.Backwards)
        {
            selfChip.script_ChipSwipe.SwipeStop();
        }
        else if (swipeState == SwipeState.Oneway)
        {
            selfChip.script_ChipSwipe.SwipeStop();

            if (selfChip.View.HaveSwapFunc)
            {
                Cell cellCur = selfChip.script_ChipHistory.GetCellCur();
                // Place indices flip the y axis: on a 7-wide, 9-high field, cell (2, 0) becomes 2
                // + 8 × 7 = 58.
                int placePrev = cellCur.cellX + (M3Field.Height - 1 - cellCur.cellY) * M3Field.Width;
                cellCur = selfChip.script_ChipHistory.GetCellPrev();
                int placeNext = cellCur.cellX + (M3Field.Height - 1 - cellCur.cellY) * M3Field.Width;

                selfChip.View.DoSwap(GameWnd.Field.Place(placePrev), GameWnd.Field.Place(placeNext));
            }
        }
        else if (swipeState == SwipeState.Forward)
        {
            Cell swipeTarget        = selfChip.script_ChipHistory.GetCellStay();
            Chip chipTo             = swipeTarget.script_CellHistory.GetChipPrev();
            Cell cellTo             = chipTo ? chipTo.script_ChipHistory.GetCellStay() : null;
            if (cellTo)
                selfChip.script_ChipSwipe.SwipeStart(swipeTarget, cellTo, SwipeState.Backwards);
        }

        return true;
    }
    // ============================================================================================================ FUNC
    public void MoveToNext(Cell cellNext, Cell cellEnd)
    {
        moveState               = MOVE_STATE.move;

        cellNext.script_CellHistory.SetChipMove(selfChip);

        selfChip.script_ChipHistory.SetCellNext(cellNext);

        // Only the first move of a fall sets the end cell and locks it for this chip; later moves
        // keep it until arrival clears it.
        if (selfChip.script_ChipHistory.GetCellEnd() == null)
        {
            selfChip.script_ChipHistory.SetCellEnd(cellEnd);
            cellEnd.script_CellHistory.SetChipLock(selfChip);
        }
    }
    // ============================================================================================================ INIT
    protected override void Init_Virtual()
    {
        script_MoverDelay.Init(selfChip);

        prevMoveState           = moveState = MOVE_STATE.stay;
        stayStateTime           = Time.timeSinceLevelLoad;
    }
}
