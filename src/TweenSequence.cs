using System.Collections.Generic;

/// <summary>
/// Runs its tweens one after another. It starts by itself like any built tween, so callers only
/// chain Add calls; each tween becomes alive when its turn comes, so it reads its start values then.
/// </summary>
class TweenSequence : Tween
{
    private readonly List<Tween> _tweens = new List<Tween>();
    private int _index;


    public TweenSequence() : base(0f)
    {
    }


    /// <summary>
    /// The added tween is taken off TimersManager; from now on only this sequence drives it.
    /// </summary>
    public TweenSequence Add(Tween tween)
    {
        TimersManager.Remove(tween);
        _tweens.Add(tween);
        return this;
    }


    public override void DoAlive()
    {
        base.DoAlive();
        _index = 0;
        if (_tweens.Count > 0)
        {
            _tweens[0].DoAlive();
        }
    }


    /// <summary>
    /// Advances at most one tween a frame; the next one becomes alive on the frame the current one
    /// ends and gets its first update on the following frame. A tween that became done is left
    /// behind even if its callback throws, so the callback never runs twice.
    /// </summary>
    public override void DoUpdate(float dt)
    {
        try
        {
            if (_index < _tweens.Count)
            {
                _tweens[_index].DoUpdate(dt);
            }
        }
        finally
        {
            if (_index < _tweens.Count && _tweens[_index].IsDone)
            {
                _index++;
                if (_index < _tweens.Count)
                {
                    _tweens[_index].DoAlive();
                }
            }
            IsDone = _index >= _tweens.Count;
        }
    }
}
