/*
 * Moves a transform's world position linearly, from where it stands at DoAlive to either a fixed
 * point or another transform's current position.
 */
using UnityEngine;

class TweenMoveTo : Tween
{
    private Vector3 _startPos;
    private Vector3 _endPos;
    private readonly Transform _target;
    private readonly Transform _endTarget;


    public TweenMoveTo(float tm, Transform target, Vector3 pos) : base(tm)
    {
        _target = target;
        _endPos = pos;
    }


    /// <summary>
    /// Follows the end transform's world position while it exists, so a moving target is still met.
    /// </summary>
    public TweenMoveTo(float tm, Transform target, Transform endTarget) : base(tm)
    {
        _target = target;
        _endTarget = endTarget;
        _endPos = endTarget.position;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _startPos = _target.position;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        // A destroyed end transform compares equal to null under Unity's ==, so the last position
        // read, or the one taken in the constructor, stays the destination.
        if (_endTarget != null)
        {
            _endPos = _endTarget.position;
        }
        _target.position = IsDone ? _endPos : Vector3.Lerp(_startPos, _endPos, (Duration - Timer) / Duration);
    }
}
