/*
 * Moves a chip's visual container toward the chip it merges into over the set time, then destroys
 * the chip once the animation completes.
 */
using UnityEngine;

internal class ChipAnim_Combination : ChipAnim_Main
{
    protected Chip chipToCollect;


    protected override void OnAnimation_Complete()
    {
        ChipsController.instance.DestroyChip(selfChip);
    }



    protected override void AnimationUpdate()
    {
        // Both positions are read every frame, so a moving target is followed. The container keeps
        // its own z.
        Vector3 relPos = Vector3.Lerp(selfChip._transform.position, chipToCollect._transform.position, animProgress);

        containerTransform.position = new Vector3(relPos.x, relPos.y, containerTransform.position.z);
    }


    /// <summary>
    /// This must be called before the animation runs, because AnimationUpdate reads chipToCollect.
    /// </summary>
    public void SetCollectChip(Chip _chipToCollect, float _animationTime)
    {
        chipToCollect = _chipToCollect;
        animationTime = _animationTime;
    }

    protected override void Init_Virtual()
    {
        containerTransform.localPosition = Vector3.zero;
    }
}
