/*
 * Tween that fades a UI Graphic's color from whatever color it has when the tween comes alive to a
 * target color.
 */
using UnityEngine;
using UnityEngine.UI;

class TweenColor : Tween
{
    private Color _startColor;
    private Color _endColor;
    private Graphic _target;


    public TweenColor(float tm, Graphic target, Color c) : base(tm)
    {
        _endColor = c;
        _target = target;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _startColor = _target.color;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        // The blend factor is (Duration - Timer) / Duration: with Duration 2 and Timer 0.5 it is
        // 0.75. Once IsDone is true, the exact end color is set.
        _target.color = IsDone ? _endColor : Color.Lerp(_startColor, _endColor, (Duration - Timer) / Duration);
    }
}
