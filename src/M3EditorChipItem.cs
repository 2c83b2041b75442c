/*
 * Editor palette entry that builds and shows one preview of a cell type, a chip type with a
 * parameter variant, a bonus or a hidden object, then exposes that preview's values to the level
 * editor. Each content Setup overload creates a model object (M3Cell or M3Chip), asks
 * Match3Storage for a view parented under the "icon" rect, and sizes it to that rect. An existing
 * view makes those overloads return at once, so an item keeps its first content. When no view is
 * produced the item hides itself, and pack-level selection code skips invisible items.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class M3EditorChipItem : ExtMonoBeh, IPointerClickHandler {
    private RectTransform _root;
    private Toggle _toggle;
    private M3Chip _chip;
    private M3Cell _cell;
    private M3Hidden _hidden;
    private M3BaseView _view;

    protected override void OnAwake() {
        base.OnAwake();
        _toggle = GetComponent<Toggle>();
        // The icon image serves only as a layout anchor: its own graphic is switched off and
        // generated views are parented to its rect.
        var icon = GetChild<Image>("icon");
        icon.enabled = false;
        _root = icon.rectTransform;
        // A view may already exist as a child from the scene, and then the content Setup overloads
        // return early.
        _view = GetComponentInChildren<M3BaseView>();
    }

    /// <summary>
    /// Re-queries the children while _view is still null, so the answer does not depend on whether
    /// OnAwake has already run.
    /// </summary>
    public bool HaveView {
        get {
            if (_view == null) {
                _view = GetComponentInChildren<M3BaseView>();
            }
            return _view != null;
        }
    }

    public void Setup(M3CellType type) {
        if (_view != null) {
            return;
        }

        _cell = new M3Cell();
        _cell.Type = type;

        _view = Match3Storage.Instance.GetCell(_root, _cell);
        if (_view == null) {
            Helper.LogWarning("Have not view for cell: " + type);
            Visible = false;
            return;
        }

        // Cell health is copied from the view's defaults instead of being set on the model
        // beforehand.
        _cell.Health = _view.Health;
        _view.Size = _root.sizeDelta;
        _view.Pos = Vector2.zero;
        if (type == M3CellType.Simple) {
            ((M3CellView)_view).SetupEditor();
        }
    }

    /// <summary>
    /// Chip types listed here skip view creation entirely, and the item becomes invisible without a
    /// warning.
    /// </summary>
    private bool HideInEditor(M3ChipType type) {
        return type == M3ChipType.Volcano ||
               type == M3ChipType.BigChipPiece;
    }

    private bool HideInEditor(M3ChipBonus type) {
        return type == M3ChipBonus.RootsInvalid ||
               type == M3ChipBonus.CrossBomb ||
               type == M3ChipBonus.BigAreaBomb ||
               type == M3ChipBonus.VertAreaBomb ||
               type == M3ChipBonus.HorAreaBomb ||
               type == M3ChipBonus.GoliathBomb;
    }

    public void Setup(M3ChipType type, int param1) {
        if (_view != null) {
            return;
        }

        _chip = new M3Chip();
        _chip.Type = type;
        // param1 is the variant index from the pack's loop, and storage maps it to the stored chip
        // parameter.
        _chip.Param1 = Match3Storage.Instance.GetChipParam1Value(type, param1);

        _view = !HideInEditor(type) ? Match3Storage.Instance.GetChip(_root, _chip) : null;
        if (_view == null) {
            if (!HideInEditor(type)) {
                Helper.LogWarning("Have not view for chip: " + type);
            }
            Visible = false;
            return;
        }

        _view.Size = _root.sizeDelta;
        _view.Pos = Vector2.zero;
        if (type == M3ChipType.Hole) {
            ((M3ChipView)_view).SetupEditor();
        }
    }

    public void Setup(M3ChipBonus type) {
        if (_view != null) {
            return;
        }

        _chip = new M3Chip();
        _chip.Bonus = type;
        // A TimerBomb preview gets a Random chip type, while other bonuses keep the model's
        // default type.
        if (type == M3ChipBonus.TimerBomb) {
            _chip.Type = M3ChipType.Random;
        }

        _view = !HideInEditor(type) ? Match3Storage.Instance.GetBonus(_root, type) : null;
        if (_view == null) {
            if (!HideInEditor(type)) {
                Helper.LogWarning("Have not view for bonus: " + type);
            }
            Visible = false;
            return;
        }
        
        _view.Size = _root.sizeDelta;
        _view.Pos = Vector2.zero;
    }

    /// <summary>
    /// The hidden object's size and cover come from an M3HiddenView already under this item,
    /// defaulting to 0x0 with a Simple cover when there is none. It is guarded by _hidden rather
    /// than _view.
    /// </summary>
    public void Setup(int w, int h) {
        if (_hidden != null) {
            return;
        }

        var view = GetComponentInChildren<M3HiddenView>();
        _hidden = new M3Hidden();
        _hidden.Width = view != null ? view.Width : 0;
        _hidden.Height = view != null ? view.Height : 0;
        _hidden.Cover = view != null ? view.Cover : M3CellType.Simple;
        _view = view;
    }

    public bool IsOn {
        get { return _toggle.isOn; }
        set { _toggle.isOn = value; }
    }

    public M3ChipType Chip {
        // Falls back to the view's type when no model chip was built, as for items whose view came
        // from the scene. The cast expects an M3ChipView.
        get { return _chip != null ? _chip.Type : ((M3ChipView)_view).Type; }
    }

    public M3CellType Cell {
        get { return _cell.Type; }
    }

    public M3ChipBonus Bonus {
        get { return _chip != null ? _chip.Bonus : ((M3BonusView)_view).Bonus; }
    }

    public M3Hidden Hidden {
        get { return _hidden; }
    }

    public void OnPointerClick(PointerEventData eventData) {

    }

    public int Health {
        get { return _view.Health; }
    }

    public int Param1 {
        get { return _view.Param1; }
    }

    /// <summary>
    /// Reads the current counter from the view kinds that carry one and otherwise returns Param1.
    /// </summary>
    public int CurParam1 {
        get {
            if (_view is M3BonusParamView) {
                return ((M3BonusParamView)_view).CurParam1;
            }
            if (_view is M3SandClockView) {
                return ((M3SandClockView)_view).CurParam1;
            }
            if (_view is M3BottleChipView) {
                return ((M3BottleChipView)_view).CurParam1;
            }
            return Param1;
        }
    }

    public int MaxHealth {
        get { return _view.MaxHealth; }
    }
}
