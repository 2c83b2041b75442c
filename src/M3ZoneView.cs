/*
 * Zone chip view whose icon is made fully opaque at once on setup; Disappear fades the icon out
 * over one second and hides the object after two.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class M3ZoneView : M3ChipView
{
    private Image _icon;

    protected override void OnAwake()
    {
        base.OnAwake();
        _icon = this.GetChild<Image>("icon");
    }

    public override void Setup(M3PlaceView place, M3Chip chip)
    {
        base.Setup(place, chip);
        // A zero duration restores full alpha instantly, undoing an earlier Disappear fade.
        _icon.CrossFadeAlpha(1, 0, true);
    }

    public void Disappear()
    {
        _icon.CrossFadeAlpha(0f, 1f, false);

        new TweenWait(2, () =>
        {
            Visible = false;
        }).DoAlive();
    }
}
