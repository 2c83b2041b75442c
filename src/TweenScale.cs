/*
 * Scales a transform uniformly, from its local scale at DoAlive to a given factor on all axes.
 */
using UnityEngine;

class TweenScale : Tween
{
    private Vector3 _startScale;
    private readonly Vector3 _endScale;
    private readonly Transform _target;


    public TweenScale(float tm, Transform target, float scale) : base(tm)
    {
        // A scale of 2 gives (2, 2, 2), which replaces the current scale rather than multiplying
        // it.
        _endScale = Vector3.one * scale;
        _target = target;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _startScale = _target.localScale;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        _target.localScale = IsDone ? _endScale : Vector3.Lerp(_startScale, _endScale, (Duration - Timer) / Duration);
    }
}
