/*
 * On completion, sets the given chip, if there is one, to stay and asks for a combination check.
 */
using UnityEngine;

class Effect_Grower : Effect
{
    public override void CompleteEffectProcessing(Chip chip, Cell cell)
    {
        if (chip != null)
        {
            chip.script_ChipMover.MoveState = ChipMover.MOVE_STATE.stay;
        }

        FieldSteepController.instance.CheckCombination();
    }
}
