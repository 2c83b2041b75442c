/*
 * Keeps one of two objects active according to the screen's orientation, with width greater than
 * height counting as landscape, so a square screen gets the portrait object. Update checks every
 * frame and calls Switch only when the orientation has changed.
 */
using UnityEngine;

class PortraitSwitcher : ExtMonoBeh
{
    [SerializeField]
    private GameObject _portrait;

    [SerializeField]
    private GameObject _landscape;

    private bool _isLandscape;

    protected override void OnAwake()
    {
        base.OnAwake();

        _landscape.SetActive(true);
        _portrait.SetActive(true);
    }
    protected override void OnStart()
    {
        base.OnStart();

        Switch();
    }

    private void Switch()
    {
        _isLandscape = Screen.width > Screen.height;
        _landscape.SetActive(_isLandscape);
        _portrait.SetActive(!_isLandscape);
    }

    private void Update()
    {
        bool newIsLandscape = Screen.width > Screen.height;
        if (newIsLandscape != _isLandscape)
        {
            Switch();
        }
    }
}
