/*
 * Each time the object is enabled, every child Image becomes transparent instantly and then fades
 * to full alpha over half a second.
 */
using UnityEngine.UI;

internal class M3FieldFxFadeIn : ExtMonoBeh
{
    private Image[] _images;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Images are collected once, so children added after Awake are not faded.
        _images = GetComponentsInChildren<Image>();
    }

    private void OnEnable()
    {
        for (var i = 0; i < _images.Length; ++i)
        {
            _images[i].CrossFadeAlpha(0.0f, 0.0f, true);   
            _images[i].CrossFadeAlpha(1.0f, 0.5f, false);   
        }
    }
}
