/*
 * Base for per-step chip animations: StartAnim resets progress to zero and marks the animation
 * running, and each SteepUpdate adds the step's share of animationTime to progress until it
 * reaches 1. Subclasses change the step time, draw the frame and react to completion through the
 * virtual hooks; Init resets the state before use.
 */
using UnityEngine;

class ChipAnim_Main : MonoBehaviour
{
    public Chip             selfChip;

    public Transform        containerTransform;
    public bool             isAnim;
    public float            animProgress;
    public float            animationTime;

    // ============================================================================================================ GETTERS and SETTERS
    public bool IsAnim { get { return isAnim; } }
    public float AnimProgress { get { return animProgress; } }
    // ============================================================================================================ PROTECTED
    protected void ProgressUpdate(float iterationDeltaTime)
    {
        if (!isAnim)
            return;

        // InverseLerp gives iterationDeltaTime / animationTime clamped to 0..1; with animationTime
        // 0.25 and a 1/60 step each call adds about 0.067, so the animation ends after about 15
        // steps.
        float t             = Mathf.InverseLerp(0f, animationTime, iterationDeltaTime);
        animProgress        += t;
    }
    protected virtual void OnAnimation_Complete() { }
    // ============================================================================================================ FUNC PROC
    protected virtual float GetIterationDeltaTime(float iterationDeltaTime) { return iterationDeltaTime; }
    protected virtual bool CheckStartAnim() { return true; }
    protected virtual void AnimationUpdate() { }
    public bool SteepUpdate(float iterationDeltaTime)
    {
        if (!isAnim)
            return false;

        iterationDeltaTime = GetIterationDeltaTime(iterationDeltaTime);
        // A subclass may return zero to hold the animation for this step while still reporting it
        // as running.
        if (iterationDeltaTime == 0f)
            return true;

        ProgressUpdate(iterationDeltaTime);
        AnimationUpdate();

        if (animProgress >= 1f)
        {
            // Stopping before the completion hook lets the hook start a new animation without it
            // being cancelled right after.
            StopAnim();
            OnAnimation_Complete();
        }

        return true;
    }
    protected virtual void StartAnim_Virtual() { }
    protected virtual void StopAnim_Virtual() { }
    // ============================================================================================================ PUBLIC
    public virtual void StartAnim()
    {
        animProgress            = 0f;

        isAnim                  = true;

        StartAnim_Virtual();
    }
    public virtual void StopAnim()
    {
        isAnim                  = false;
        StopAnim_Virtual();
    }
    // ============================================================================================================ INIT
    protected virtual void Init_Virtual() { }
    public void Init()
    {
        isAnim                  = false;
        animProgress            = 0f;

        Init_Virtual();
    }
}
