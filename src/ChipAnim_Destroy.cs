using UnityEngine;


internal class ChipAnim_Destroy : ChipAnim_Main
{
    protected override void AnimationUpdate()
    {
        //если проигрывать больше нечего, то выходим
        if (animProgress >= 1)
        {
            // Nothing is drawn. The chip is destroyed once progress reaches 1.
            ChipsController.instance.DestroyChip(selfChip);
        }
    }


    /// <summary>
    /// Устанавливает новое время анимации взрыва
    /// </summary>
    /// <param name="_animationTime"></param>
    public void SetTime(float _animationTime)
    {
        animationTime = _animationTime;
    }
}
