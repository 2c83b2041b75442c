/*
 * Runs one timed board effect. Init records the start cell, its current chip and the cells to
 * lock, then hands those cells to the attached animator. Each SteepUpdate adds the step time,
 * drives the animator over effectTotalTime and starts the action step once effectActionTime is
 * reached. OnEffect_Complete fires only after both the action step and the animator have finished,
 * in either order.
 */
using System.Collections.Generic;
using UnityEngine;

class Effect : MonoBehaviour
{
    public delegate void actionEffect(Effect effect);
    public actionEffect OnEffect_Complete;

    [Header("---")]
    public Transform _transform;
    public EffectController.EFFECT_TYPE effectType;

    [Header("---")]
    public Effect_Animator script_Animator;
    protected List<Cell> list_LockCells;
    public Cell StartCell {
        get {
            return startCell;
        }
    }
    protected Cell startCell;
    public Chip StartChip
    {
        get
        {
            return startChip;
        }
    }
    protected Chip startChip;

    protected float spendTime;
    public float effectActionTime = 1.0f;
    public float effectTotalTime = 2.0f;

    /// <summary>
    /// Both flags must be true before CheckComplete raises OnEffect_Complete; each path sets its
    /// own flag and then calls CheckComplete.
    /// </summary>
    private bool isAnimatorComplete;
    private bool isActionComplete;

    

    private void CheckComplete()
    {
        if (!isAnimatorComplete) return;
        if (!isActionComplete) return;

        if (OnEffect_Complete != null)
        {
            OnEffect_Complete(this);
        }
    }

   

    private void OnAnimator_Complete()
    {
        isAnimatorComplete = true;
        CheckComplete();
    }
    private void OnStartAction()
    {
        // Makes the action step run once, because SteepUpdate keeps calling this on every step
        // after effectActionTime.
        if (isActionComplete) return;

        isActionComplete = true;

        if (list_LockCells.Count > 0)
        {
            LockCell(false);
            list_LockCells.Clear();
        }

        CheckComplete();
    }

    private void LockCell(bool flag)
    {
    }

    public bool SteepUpdate(float iterationDeltaTime)
    {
        spendTime += iterationDeltaTime;

        script_Animator.SteepUpdate(spendTime, effectTotalTime);        

        // Example: with action time 1.0, total time 2.0 and steps of 0.5, the action starts on the
        // second step, while the animator is at progress 0.5.
        if (spendTime >= effectActionTime)
        {
            OnStartAction();
        }

        return true;
    }

    public virtual void CompleteEffectProcessing(Chip chip, Cell cell)
    {
    }

    public void Init(Cell _startCell, List<Cell> _list_cells)
    {
        script_Animator.OnAnimator_Complete = OnAnimator_Complete;

        startCell = _startCell;
        startChip = startCell.script_CellHistory.GetChipCur();

        // This is a copy, so clearing it after the action leaves the caller's list untouched; the
        // animator still receives that list.
        list_LockCells = new List<Cell>(_list_cells);
        LockCell(true);
        
        script_Animator.Init(this, _startCell, _list_cells);
    }
}
