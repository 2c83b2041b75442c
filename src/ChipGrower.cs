/*
 * A chip whose SteepUpdate replaces the base one and does not step the mover, so it stays where it
 * is. While idle it checks its four side neighbours and, when one qualifies, starts a grow phase
 * that waits growWaitTime, uses one charge and bounces the view; the grow that brings the charges
 * to zero also adds a grower bomb effect, and the charges are refilled when that phase ends.
 */
using UnityEngine;

class ChipGrower : Chip
{
    [Space(15)]
    public float            growWaitTime                    = 2f;
    public int              growChargeCount                 = 3;

    public bool             isGrow;
    public float            passWaitTime;
    public int              passChargeCount;
    // ============================================================================================================ FUNC
    bool CheckChip(Chip chip)
    {
        if (chip == null)
            return false;

        Chip.CHIP_TYPE chipType = chip.chipType;

        return false;
    }
    bool CheckSteepGrow()
    {
        // Neighbours are tested at offsets (-1,0), (1,0), (0,-1), (0,1) in that order; the first
        // accepted one triggers OnGrow and ends the search.
        if (CheckChip(ChipsController.instance.GetChip(this, -1, 0)))
        {
            OnGrow(); return true;
        }
        if (CheckChip(ChipsController.instance.GetChip(this, 1, 0)))
        {
            OnGrow(); return true;
        }
        if (CheckChip(ChipsController.instance.GetChip(this, 0, -1)))
        {
            OnGrow(); return true;
        }
        if (CheckChip(ChipsController.instance.GetChip(this, 0, 1)))
        {
            OnGrow(); return true;
        }

        return false;
    }

    public void OnGrow()
    {
        if (isGrow)
            return;

        isGrow                  = true;

        passWaitTime            = growWaitTime;
        passChargeCount--;

        if (passChargeCount == 0)
            EffectController.instance.AddBombEffect(this, ChipSkin.CHIP_COLOR.red, EffectController.EFFECT_TYPE.grower);

        BounceStart();
    }
    // ============================================================================================================ FUNC STEEP
    public override bool SteepUpdate(float iterationDeltaTime)
    {
        if (!isGrow)
            return CheckSteepGrow();

        passWaitTime            -= iterationDeltaTime;
        if (passWaitTime > 0f)
            return true;

        isGrow                  = false;
        // Example with growChargeCount 3: the third grow drops the count to 0 and fires the
        // effect; after its wait the count is set back to 3.
        if (passChargeCount == 0)
            passChargeCount     = growChargeCount;

        return false;
    }
    // ============================================================================================================ INIT
    protected override void Init_Virtual()
    {
        isGrow                  = false;
        passChargeCount         = growChargeCount;
    }
}
