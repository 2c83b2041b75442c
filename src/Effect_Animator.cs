/*
 * Base class for effect animations. Init stores the effect, the start cell and the cells, then
 * calls Init_Virtual. Each SteepUpdate turns elapsed time into progress for the subclass hooks.
 */
using System.Collections.Generic;
using UnityEngine;

class Effect_Animator : MonoBehaviour
{
    public delegate void actionAnimator();
    public actionAnimator OnAnimator_Complete;

    public Transform _transform;

    protected Effect selfEffect;
    protected Cell startCell;
    protected List<Cell> list_Cells;

    protected float prevProgress;

    protected virtual void SteepComplete_Virtual() { }
    protected virtual void SteepUpdate_Virtual(float progress) { }
    protected virtual void Init_Virtual() { }

    public virtual void SteepUpdate(float spendTime, float totalTime)
    {
        float progress = Mathf.InverseLerp(0f, totalTime, spendTime);

        SteepUpdate_Virtual(progress);

        // prevProgress starts at 0, so SteepComplete_Virtual runs once, when progress first
        // reaches 1; InverseLerp clamps progress, so later calls stay at 1.
        if (prevProgress < 1f && progress >= 1f)
            SteepComplete_Virtual();

        prevProgress = progress;
    }

    public void Init(Effect _selfEffect, Cell _startCell, List<Cell> _list_Cells)
    {
        selfEffect = _selfEffect;
        startCell = _startCell;
        list_Cells = _list_Cells;
        Init_Virtual();
    }
}
