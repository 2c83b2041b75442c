/*
 * Shortly after being enabled, sends its object flying one world unit in a random direction, then
 * puts it back under its old parent at rest and hides it.
 */
using UnityEngine;
using DG.Tweening;

internal class M3FlyAway : ExtMonoBeh
{
    private float _wait;

    private void Update()
    {
        // A _wait of -1 marks the run as done or the object as disabled, so the 0.05 s delay fires
        // once per enable.
        if (_wait > -0.5f)
        {
            _wait -= Time.deltaTime;
            if (_wait < 0f)
            {
                Run();
                _wait = -1;
            }
        }
    }

    private void OnEnable()
    {
        _wait = 0.05f;
    }

    private void OnDisable()
    {
        _wait = -1;
    }

    public void Run()
    {
        var x = 0;
        // Integer Random.Range excludes its upper bound, giving -100 to 99; zero is rejected so
        // neither component of the direction is 0.
        while (x == 0)
        {
            x = Random.Range(-100, 100);
        }
        var y = 0;
        while (y == 0)
        {
            y = Random.Range(-100, 100);
        }
        var vect = new Vector3(x, y, 0);
        vect = vect.normalized;

        var oldParent = Self.parent;
        Self.rotation = Quaternion.LookRotation(Vector3.forward, vect);
        Self.SetParent(GameWnd.Field.JumpRoot, true);

        new TweenSequence().
            Add(new TweenMoveTo(1f, Self, Self.position + vect * 1f)).
            Add(new TweenWait(0, () =>
            {
                if (Self != null)
                {
                    Self.SetParent(oldParent, true);
                    Self.localPosition = Vector3.zero;
                    Self.rotation = Quaternion.identity;
                }
                Visible = false;
            }));
    }
}
