/// <summary>
/// The game's own tween (not DG.Tweening's). Timer counts down from Duration; the tween is done when
/// it reaches zero. A built tween is registered with TimersManager at once and made alive on its
/// next frame unless DoAlive is called first.
/// </summary>
internal abstract class Tween : IHaveUpdate
{
    protected float Duration;
    protected float Timer;

    public bool IsDone { get; protected set; }
    public bool IsAlive { get; private set; }


    protected Tween(float tm)
    {
        Duration = tm;
        Timer = tm;
        TimersManager.Add(this);
    }


    /// <summary>
    /// Starts the countdown from the full duration. Subclasses read their start values here.
    /// </summary>
    public virtual void DoAlive()
    {
        IsAlive = true;
        Timer = Duration;
    }


    public virtual void DoUpdate(float dt)
    {
        Timer -= dt;
        if (Timer <= 0f)
        {
            Timer = 0f;
            IsDone = true;
        }
    }
}
