/*
 * Shows a key part in one of two ways: either it appears running, with an auto-playing animation
 * and its fly effect, or it is set straight to its finished state with all effects off. The fly
 * effect is switched off when the attached flight finishes.
 */
using UnityEngine;

class KeyPartItem : ExtMonoBeh
{
    [SerializeField]
    private GameObject _fx;

    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private GameObject _showFx;

    private FlyBezierItem _fly;
    protected override void OnAwake()
    {
        base.OnAwake();
        // Needs a FlyBezierItem on the same object, because OnAction is subscribed without a null
        // check.
        _fly = GetComponent<FlyBezierItem>();
        _fly.OnAction += OnFlyFinish;
    }

    private void OnFlyFinish(FlyBezierItem fly)
    {
        _fx.SetActive(false);
    }

    public void Setup(bool vis, bool run)
    {
        Visible = false;
        if (!run)
        {
            _anim.playAutomatically = false;
            Visible = vis;
            _fly.ForceFinish();
            _fx.SetActive(false);
            _showFx.SetActive(false);
        }
        else
        {
            _anim.playAutomatically = true;
            Visible = vis;
            _fx.SetActive(true);
        }
    }
}
