/*
 * Bounce animation for a chip. Each update lifts the chip's visual container by a curve value
 * scaled to cell height. Stopping snaps the chip to the container's height and recentres the
 * container.
 */
using UnityEngine;

internal class ChipAnim_Bounce : ChipAnim_Main
{
    [Space(15)]
    public AnimationCurve bounceCurve;

    protected override void AnimationUpdate()
    {
        //получаем коэффициент смещения
        float shiftKoeff = bounceCurve.Evaluate(animProgress);

        //считкаем высоту сдвига кородля
        float y = shiftKoeff * bounceCurveKoeff;

        //двигаем корпус
        containerTransform.localPosition = new Vector3(0, y, 0);
    }


    public override void StartAnim()
    {
        isAnim = true;
    }

    public override void StopAnim()
    {
        // Stopping while idle is a no-op, so a second stop does not move the chip.
        if(!isAnim)
        {
            return;
        }

        isAnim = false;
        animProgress = 0;

        //совмещаем корпус с фишкой
        Vector3 corpusPos = containerTransform.position;
        // The container's world y is copied into the chip before the container is zeroed, so the
        // chip stays where it was last drawn.
        selfChip._transform.position = new Vector3(selfChip._transform.position.x, corpusPos.y, selfChip._transform.position.z);
        containerTransform.localPosition = Vector3.zero;
    }



    private float bounceCurveKoeff = 1;


    protected override void Init_Virtual()
    {
        //обнуляем позицию корпуса
        containerTransform.localPosition = Vector3.zero;
        
        animationTime = ConstChip_Anim.animBounceTime;

        //находим коэффициент умножения 
        bounceCurveKoeff = ConstCells.cellSize.y / ConstChip_Anim.animBounceKoeff;
    }
}
