/*
 * Ties a game piece to its view and to three helper components it adds on wake-up: cell history,
 * movement and swipe state. Init must follow Awake; it initialises the helpers, records the start
 * cell as the chip's current cell, registers the chip on that cell and then runs the subclass
 * hook. Each simulation step goes through SteepUpdate, which by default is the mover's step.
 */
using UnityEngine;

class Chip : ObjectPoolItemList
{
    public enum CHIP_TYPE
    {
        chip,
        grower,
    }

    public M3ChipView       View { get; private set; }
    public CHIP_TYPE        chipType;

    public ChipHistory      script_ChipHistory;
    public ChipMover        script_ChipMover;
    public ChipSwipe        script_ChipSwipe;

    // ============================================================================================================ FUNC
    public virtual bool SteepUpdate(float iterationDeltaTime)
    {
        return script_ChipMover.SteepUpdate(iterationDeltaTime);
    }
    public void Release()
    {
        script_ChipHistory.Release();
    }
    public void BounceStart()
    {
        View.ShowDrop();
    }
    public void BounceStop()
    {
    }
    public void CollectStart(M3Place place, int cell)
    {
        View.DoCollect(place, 0f, 0f);
    }
    // ============================================================================================================ INIT
    protected virtual void Init_Virtual() { }
    void Awake()
    {
        View                    = gameObject.GetComponent<M3ChipView>();

        script_ChipHistory      = gameObject.AddComponent<ChipHistory>();
        script_ChipMover        = gameObject.AddComponent<ChipMover>();
        script_ChipSwipe        = gameObject.AddComponent<ChipSwipe>();
    }
    public void Init(Cell cellStay)
    {
        // Helpers are initialised first because ChipHistory's init clears its list, which would
        // otherwise wipe the start cell pushed just below.
        script_ChipHistory.Init(this);
        script_ChipMover.Init(this);
        script_ChipSwipe.Init(this);

        script_ChipHistory.SetCellEnd(cellStay);
        script_ChipHistory.SetCellNext(cellStay);

        CellHistory cellHistory = cellStay.script_CellHistory;
        cellHistory.SetChipMove(this);

        // cellEnd holds the start cell only during SetChipMove and is then cleared, so the chip
        // begins with no fall target.
        script_ChipHistory.SetCellEnd(null);

        Init_Virtual();
    }
}
