/*
 * Sizes a single preassigned particle system to cover a square of cells around the start cell, and
 * signals completion when that system reports its destruction.
 */
using UnityEngine;

class Effect_Animator_Round : Effect_Animator
{     
    public ParticleSystemDestroy particleSystemDestroy;

    private void OnParticleSystemDestroy(ParticleSystemDestroy self)
    {
        if (OnAnimator_Complete != null)
            OnAnimator_Complete();
    }

    protected override void Init_Virtual()
    {
        int range = 3;

        if (selfEffect.effectType == EffectController.EFFECT_TYPE.round_round)
            range = 5;

        particleSystemDestroy.OnParticleSystemDestroy = OnParticleSystemDestroy;        

        var shape = particleSystemDestroy.pSystem.shape;
        // The size is range cells plus range-1 gaps: for range 3 the width is 3 cell widths plus 2
        // shifts.
        shape.scale = new Vector3(
            ConstCells.cellSize.x * range + ConstCells.cellShift.x * (range - 1),
            ConstCells.cellSize.y * range + ConstCells.cellShift.y * (range - 1),
            0);
    }
}
