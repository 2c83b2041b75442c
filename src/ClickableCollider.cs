using System;
using UnityEngine;

/// <summary>
/// An object in the 3D world that reacts to a tap on its collider. While a tutorial restricts
/// touches, only the objects it names react.
/// </summary>
internal class ClickableCollider : ExtMonoBeh
{
    public event Action<ClickableCollider> clickAction;

    /// <summary>
    /// What a tap on the collider does; the host and tests tap with it.
    /// </summary>
    public void Click()
    {
        if (!isActiveAndEnabled)
            return;
        if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name))
            return;

        OnClick();
        if (clickAction != null)
            clickAction(this);

        if (ScreenManager.ValidTouch != null)
            Tutorial.Instance.OnValidTouchTouched(name);
    }

    /// <summary>
    /// Unity sends it when a press on the collider is released over it.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        Click();
    }

    protected virtual void OnClick()
    {
    }

    protected virtual void Update()
    {
    }
}
