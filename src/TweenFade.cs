/*
 * Fades a CanvasGroup's alpha toward a target value.
 */
using UnityEngine;

class TweenFade : Tween
{
    private float _startAlpha;
    private readonly float _endAlpha;
    private readonly CanvasGroup _target;


    public TweenFade(float tm, CanvasGroup target, float alpha) : base(tm)
    {
        _endAlpha = alpha;
        _target = target;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _startAlpha = _target.alpha;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        // Progress is elapsed time over Duration, so Duration 2 with Timer 0.5 gives 0.75; once
        // done the end alpha is set directly, so a zero Duration never divides.
        _target.alpha = IsDone ? _endAlpha : Mathf.Lerp(_startAlpha, _endAlpha, (Duration - Timer) / Duration);
    }
}
