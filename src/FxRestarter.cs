/*
 * Hides and re-shows its object on awake, then again after each random delay between _periodMin
 * and _periodMax seconds. This repeats while Self and gameObject are non-null.
 */
using UnityEngine;

internal class FxRestarter : ExtMonoBeh
{
    [SerializeField]
    private float _periodMin;

        
    [SerializeField]
    private float _periodMax;
        
        
    protected override void OnAwake()
    {
        base.OnAwake();
        Restart();
    }

    private void Restart()
    {
        if (Self != null && gameObject != null)
        {
            Visible = false;
            Visible = true;

            new TweenWait(Random.Range(_periodMin, _periodMax), Restart).DoAlive();
        }
    }
}
