/*
 * Star on the win screen that flies in with a FlyBezierItem. When its flight ends, it plays _sound
 * if one is set and hides the "fon" placeholder. Setup shows the placeholder again, and for a star
 * that was not earned it stops the flight and hides the flying object.
 */
using UnityEngine;
using UnityEngine.UI;

class WinFlyStarItem : ExtMonoBeh
{
    [SerializeField]
    private AudioClip _sound;

    private Image _place;
    private FlyBezierItem _fly;
   
    protected override void OnAwake()
    {
        base.OnAwake();

        _place = this.GetChild<Image>("fon");

        _fly = GetComponent<FlyBezierItem>();
        _fly.OnAction += OnFinishFly;
    }

    private void OnFinishFly(FlyBezierItem fly)
    {
        if (_sound != null)
        {
            AudioManager.Instance.PlaySound(_sound, false);
        }
        _place.gameObject.SetActive(false);
    }

    public void Setup(bool vis)
    {
        _place.gameObject.SetActive(true);

        if (!vis)
        {
            _fly.Stop();
            _fly.Object.SetActive(false);
        }
    }
}
