/*
 * Tutorial overlay with a text bubble and two pointer arrows. An arrow either follows a target
 * each frame or, in highlight mode, points at a highlighted element. Highlight lifts a copy of a
 * screen child above the overlay and hides the original, while HighlightMap points at the original
 * in place. The parameters are stored so OnChangeOrientation can rebuild the highlight, and Update
 * re-places the arrow every frame with the offset turned when the screen is not portrait.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

internal class Match3TutorWnd : GuiScreen
{
    private RectTransform _arrow;
    private RectTransform _arrow2;
    private Text _msg;
    private Image _bubble;

    private ExtMonoBeh _original;
    private ExtMonoBeh _clone;

    private Transform _target;
    private Transform _target2;
    private bool _highlight;
    private bool _highlightMap;

    private string _hlItem;
    private string _hlArrow;
    private int _arrowSide;
    private ExtMonoBeh _hlScreen;
    private Vector3 _hlOffset;
    private UnityAction<ExtMonoBeh> _onClone;
    private Transform _hlTransform;

    protected override void OnLoad()
    {
        base.OnLoad();
        _arrow = GetChild<RectTransform>("arrow");
        _arrow2 = GetChild<RectTransform>("arrow2");
        _msg = GetChild<Text>("txt_tutor");
        _bubble = GetChild<Image>("bubble");
    }

    public void ShowArrow(Transform target, int side)
    {
        _target = target;
        _arrow.gameObject.SetActive(side >= 0);
        // side counts clockwise quarter turns, so 2 rotates by -180 degrees; a negative side hides
        // the arrow.
        _arrow.localEulerAngles = new Vector3(0, 0, -90 * side);
        if (target != null)
            _arrow.position = target.position;
    }

    public void ShowArrow2(Transform target, int side)
    {
        _target2 = target;
        _arrow2.gameObject.SetActive(side >= 0);
        _arrow2.localEulerAngles = new Vector3(0, 0, -90 * side);
        if (target != null)
            _arrow2.position = target.position;
    }

    public void SetText(string text)
    {
        // Targets are cleared here, so callers set text before arrows, as Setup does.
        _target = null;
        _target2 = null;

        _msg.text = Lang.Get(text);
        _bubble.gameObject.SetActive(!string.IsNullOrEmpty(_msg.text));
        // Moved to last sibling so the overlay draws above other screens.
        transform.SetAsLastSibling();
    }

    public void Setup(string text, Transform target, int side)
    {
        SetText(text);
        ShowArrow(target, side);
        ShowArrow2(target, -1);
    }

    public void SetBubblePos(Vector3 pos)
    {
        _bubble.rectTransform.anchoredPosition = pos;
    }

    public void Highlight(string item, string arrow, ExtMonoBeh screen, Vector3 offset,
        UnityAction<ExtMonoBeh> onClone)
    {
        _highlight = true;
        _hlItem = item;
        _hlArrow = arrow;
        _hlScreen = screen;
        _hlOffset = offset;
        _onClone = onClone;

        _original = screen.GetChild<ExtMonoBeh>(item);
        _clone = _original.Clone<ExtMonoBeh>();
        // The copy keeps its world position under this screen, so it sits in place but above the
        // overlay.
        _clone.transform.SetParent(Self, true);

        // A screen at least as wide as it is tall counts as portrait here. Otherwise the offset's
        // axes are swapped and negated, so (1, 2) becomes (-2, -1).
        var portrait = Screen.width >= Screen.height;
        if (!portrait)
        {
            var x = offset.x;
            offset.x = -offset.y;
            offset.y = -x;
        }

        // Both branches set the arrow the same way; only the target differs, either the copy or
        // its child named by arrow.
        if (item == arrow)
        {
            _arrow.gameObject.SetActive(true);
            var side = portrait ? 1 : 0;
            _arrow.localEulerAngles = new Vector3(0, 0, -90 * side);
            _hlTransform = _clone.transform;
        }
        else
        {
            _arrow.gameObject.SetActive(true);
            var side = portrait ? 1 : 0;
            _arrow.localEulerAngles = new Vector3(0, 0, -90 * side);
            _hlTransform = _clone.GetChild<ExtMonoBeh>(arrow).transform;
        }

        _arrow.position = _hlTransform.position + offset;
        // The original stays hidden while the copy stands in, and HideHighlight shows it again.
        _original.Visible = false;
        if (onClone != null)
            onClone(_clone);
    }

    public void HighlightMap(string item, ExtMonoBeh screen, Vector3 offset, int side)
    {
        _highlightMap = true;
        _arrowSide = side;
        _hlItem = item;
        _hlScreen = screen;
        _hlOffset = offset;

        _original = screen.GetChild<ExtMonoBeh>(item);

        var portrait = Screen.width >= Screen.height;
        if (!portrait)
        {
            var x = offset.x;
            offset.x = -offset.y;
            offset.y = -x;
        }

        _arrow.gameObject.SetActive(true);
        _arrow.localEulerAngles = new Vector3(0, 0, -90 * side);
        _hlTransform = _original.transform;
        _arrow.position = _hlTransform.position + offset;
        ScaleArrow(1f);
    }

    public void ScaleArrow(float val)
    {
        _arrow.localScale = Vector3.one * val;
    }

    public void HideHighlight()
    {
        _highlight = false;
        _highlightMap = false;
        // Map highlights make no copy, so only their flags are cleared.
        if (_clone != null)
        {
            _original.Visible = true;
            DestroyImmediate(_clone.gameObject);
            _clone = null;
        }
    }

    public override void OnChangeOrientation(bool landscape)
    {
        base.OnChangeOrientation(landscape);

        if (_highlight)
        {
            HideHighlight();
            AbilityItem abItem = null;

            // For the grid highlight aimed at ability0, the ability item is selected while the
            // copy is made and then deselected, so the copy carries the selection.
            if (_hlItem == "grid" && _hlArrow == "ability0")
            {
                abItem = ScreenManager.CurManager.GetScreen<GameWnd>().GetChild<AbilityItem>("ability0");
                abItem.SetSelection(true);
            }

            Highlight(_hlItem, _hlArrow, _hlScreen, _hlOffset, _onClone);

            if (abItem != null)
                abItem.SetSelection(false);
        }

        if (_highlightMap)
        {
            HideHighlight();
            HighlightMap(_hlItem, _hlScreen, _hlOffset, _arrowSide);
        }
    }

    private void Update()
    {
        // Target following stops during a normal highlight, leaving the arrow to the code below.
        if (_arrow.gameObject.activeSelf && _target != null && !_highlight)
            _arrow.position = _target.position;

        if (_arrow2.gameObject.activeSelf && _target2 != null && !_highlight)
            _arrow2.position = _target2.position;

        if (_highlight && _hlTransform != null)
        {
            var portrait = Screen.width >= Screen.height;
            var offset = _hlOffset;
            // Here a non-portrait offset of (1, 2) becomes (-2, 1).
            if (!portrait)
            {
                var x = offset.x;
                offset.x = -offset.y;
                offset.y = x;
            }

            _arrow.position = _hlTransform.position + offset;
        }

        if (_highlightMap && _hlTransform != null)
        {
            var portrait = Screen.width >= Screen.height;
            var offset = _hlOffset;
            if (!portrait)
            {
                var x = offset.x;
                offset.x = -offset.y;
                offset.y = x;
            }

            _arrow.position = _hlTransform.position + offset;
            // Map rotation is reapplied each frame from the stored side.
            _arrow.localEulerAngles = new Vector3(0, 0, -90 * _arrowSide);
        }
    }
}
