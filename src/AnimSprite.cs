using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one frame of a sprite sequence on the Image or SpriteRenderer beside it.
/// </summary>
class AnimSprite : ExtMonoBeh
{
    [SerializeField]
    private Sprite[] _cadrs;

    private Image _image;
    private SpriteRenderer _renderer;

    protected override void OnAwake()
    {
        base.OnAwake();
        _image = GetComponent<Image>();
        _renderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The frame must lie within the sequence.
    /// </summary>
    public void ShowCadr(int cadr)
    {
        if (_image != null)
        {
            _image.sprite = _cadrs[cadr];
        }
        if (_renderer != null)
        {
            _renderer.sprite = _cadrs[cadr];
        }
    }
}
