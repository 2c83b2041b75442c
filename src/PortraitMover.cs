/*
 * Switches one object between a landscape and a portrait layout. Each _move flag turns on one
 * group of properties, and Apply(landscape) writes either the landscape or the portrait value of
 * every enabled group. The grid, text and image groups use components on the same object, found
 * once in OnAwake, and do nothing when those components are missing. Position, scale and rotation
 * go to the RectTransform when there is one and to the plain Transform otherwise; anchors and size
 * use the RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

class PortraitMover : ExtMonoBeh
{
    [SerializeField]
    private bool _movePos;
    [SerializeField]
    private Vector3 _landscapePos;
    [SerializeField]
    private Vector3 _portraitPos;
    /// <summary>
    /// When set, a non-UI object's portrait position is scaled by a factor taken from the screen's
    /// aspect ratio.
    /// </summary>
    [SerializeField]
    private bool _lifter;

    [Space(5)]
    [SerializeField]
    private bool _moveAnchor;

    [SerializeField]
    private Vector2 _landscapeAnchorMin;

    [SerializeField]
    private Vector2 _portraitAnchorMin;

    [SerializeField]
    private Vector2 _landscapeAnchorMax;

    [SerializeField]
    private Vector2 _portraitAnchorMax;


    [Space(5)]
    [SerializeField]
    private bool _moveGrid;

    [SerializeField]
    private GridLayoutGroup.Constraint _landscapeConst;

    [SerializeField]
    private GridLayoutGroup.Constraint _portraitConst;

    [SerializeField]
    private GridLayoutGroup.Corner _landscapeCorner;

    [SerializeField]
    private GridLayoutGroup.Corner _portraitCorner;

    [Space(5)]
    [SerializeField]
    private bool _moveScale;

    [SerializeField]
    private Vector3 _landscapeScale;

    [SerializeField]
    private Vector3 _portraitScale;

    [Space(5)]
    [SerializeField]
    private bool _moveText;

    [SerializeField]
    private TextAnchor _landscapeAlign;

    [SerializeField]
    private TextAnchor _portraitAlign;

    [Space(5)]
    [SerializeField]
    private bool _moveImage;

    [SerializeField]
    private Image.FillMethod _landscapeFill;

    [SerializeField]
    private Image.FillMethod _portraitFill;

    [Space(5)]
    [SerializeField]
    private bool _moveRotation;

    [SerializeField]
    private Vector3 _landscapeRot;

    [SerializeField]
    private Vector3 _portraitRot;

    [Space(5)]
    [SerializeField]
    private bool _moveSize;

    [SerializeField]
    private Vector2 _landscapeSize;

    [SerializeField]
    private Vector2 _portraitSize;

    [Space(5)]
    [SerializeField]
    private bool _moveGridSize;

    [SerializeField]
    private Vector2 _landscapeGridSize;

    [SerializeField]
    private Vector2 _portraitGridSize;

    [Space(5)]
    [SerializeField]
    private bool _moveFontSize;

    [SerializeField]
    private int _landscapeFontSize;

    [SerializeField]
    private int _portraitFontSize;

    private GridLayoutGroup _grid;
    private Text _text;
    private Image _image;

    protected override void OnAwake()
    {
        base.OnAwake();

        _grid = GetComponent<GridLayoutGroup>();
        _text = GetComponent<Text>();
        _image = GetComponent<Image>();
    }

    public void Apply(bool landscape)
    {
        if (_moveAnchor)
        {
            SelfRect.anchorMin = landscape ? _landscapeAnchorMin : _portraitAnchorMin;
            SelfRect.anchorMax = landscape ? _landscapeAnchorMax : _portraitAnchorMax;
        }
        if (_movePos)
        {
            if (SelfRect != null)
            {
                SelfRect.anchoredPosition = landscape ? _landscapePos : _portraitPos;
            }
            else
            {
                // The aspect multiplier applies only to objects without a RectTransform, and only
                // in portrait.
                float mult = 1;
                if (_lifter && !landscape)
                {
                    // mult works out to 2.0555556 × width / height. A 1080×2220 screen gives about
                    // 1.0; a 1080×1920 screen gives 1.156, which is above 1.05 and so becomes
                    // 1.156 × 1.15 ≈ 1.33.
                    mult = 1 / (Screen.height * 1f / Screen.width / 2.0555556f);
                    if (mult > 1.05f)
                    {
                        mult *= 1.15f;
                    }
                }
                // The ternary binds as landscape ? _landscapePos : (_portraitPos * mult), so the
                // landscape position is never scaled.
                Self.localPosition = landscape ? _landscapePos : _portraitPos * mult;
            }
        }
        if (_moveSize && SelfRect != null)
        {
            SelfRect.sizeDelta = landscape ? _landscapeSize : _portraitSize;
        }
        if (_moveGrid && _grid != null)
        {
            _grid.constraint = landscape ? _landscapeConst : _portraitConst;
            _grid.startCorner = landscape ? _landscapeCorner : _portraitCorner;
        }
        if (_moveScale)
        {
            if (SelfRect != null)
            {
                SelfRect.localScale = landscape ? _landscapeScale : _portraitScale;
            }
            else
            {
                Self.localScale = landscape ? _landscapeScale : _portraitScale;
            }
        }
        if (_moveText && _text != null)
        {
            _text.alignment = landscape ? _landscapeAlign : _portraitAlign;
        }
        if (_moveImage && _image != null)
        {
            _image.fillMethod = landscape ? _landscapeFill : _portraitFill;
        }
        if (_moveRotation)
        {
            if (SelfRect != null)
            {
                SelfRect.localEulerAngles = landscape ? _landscapeRot : _portraitRot;
            }
            else
            {
                Self.localEulerAngles = landscape ? _landscapeRot : _portraitRot;
            }
        }
        if (_moveGridSize && _grid != null)
        {
            _grid.cellSize = landscape ? _landscapeGridSize : _portraitGridSize;
        }
        if (_moveFontSize && _text != null)
        {
            _text.fontSize = landscape ? _landscapeFontSize : _portraitFontSize;
        }
    }
}
