using UnityEngine;

class TweenRotate : Tween
{
    private Quaternion _startRot;
    private readonly float _angle;
    private readonly Transform _target;


    /// <summary>
    /// Turns the target about its own z axis by angle degrees over the duration; 360 makes one full
    /// turn and ends where it began.
    /// </summary>
    public TweenRotate(float tm, Transform target, float angle) : base(tm)
    {
        _angle = angle;
        _target = target;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _startRot = _target.localRotation;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        float angle = IsDone ? _angle : _angle * (Duration - Timer) / Duration;
        _target.localRotation = _startRot * Quaternion.Euler(0f, 0f, angle);
    }
}
