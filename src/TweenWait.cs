/*
 * Tween that waits for a set time and then invokes a callback, either one that takes a GameObject
 * argument or a plain one; each constructor stores only one kind.
 */
using UnityEngine;
using UnityEngine.Events;

internal class TweenWait : Tween
{
    private readonly UnityAction<GameObject> _cb;
    private readonly UnityAction _cb2;
    private readonly GameObject _arg;


    public TweenWait(float tm, UnityAction<GameObject> cb = null, GameObject arg = null) : base(tm)
    {
        _cb = cb;
        _arg = arg;
    }


    public TweenWait(float tm, UnityAction cb = null) : base(tm)
    {
        _cb2 = cb;
    }


    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);
        // On an update where IsDone is true, the GameObject callback takes precedence if it is
        // set; with neither callback set, nothing runs.
        if(IsDone)
        {
            if (_cb != null)
            {
                _cb(_arg);
            }
            else if (_cb2 != null)
            {
                _cb2();
            }
        }
    }
}
