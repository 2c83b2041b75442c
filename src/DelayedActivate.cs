/*
 * On first enable, hides the object and schedules showing it after _delay; the next enable only
 * clears that wait.
 */
using UnityEngine;
using UnityEngine.Events;

internal class DelayedActivate : ExtMonoBeh
{
    [SerializeField]
    private float _delay;

    private TweenWait _wait;

    private void OnEnable()
    {
        if (_wait == null)
        {
            _wait = new TweenWait(_delay, () => Visible = true);
            Visible = false;
        }
        else
            _wait = null;
    }
}
