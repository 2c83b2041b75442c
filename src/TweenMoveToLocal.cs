using UnityEngine;

class TweenMoveToLocal : Tween
{
    private Vector3 _startPos;
    private Vector3 _endPos;
    private readonly Vector2 _pos;
    private readonly Transform _target;


    public TweenMoveToLocal(float tm, Transform target, Vector2 pos) : base(tm)
    {
        _pos = pos;
        _target = target;
    }


    /// <summary>
    /// Only x and y move; the local z stays as it was when the tween became alive.
    /// </summary>
    public override void DoAlive()
    {
        base.DoAlive();
        _startPos = _target.localPosition;
        _endPos = new Vector3(_pos.x, _pos.y, _startPos.z);
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        _target.localPosition = IsDone ? _endPos : Vector3.Lerp(_startPos, _endPos, (Duration - Timer) / Duration);
    }
}
