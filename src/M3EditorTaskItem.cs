/*
 * Task preview that places a task view from Match3TaskStorage under its icon rect and shows a
 * value next to it.
 */
using UnityEngine;
using UnityEngine.UI;

internal class M3EditorTaskItem : ExtMonoBeh {
    private RectTransform _self;
    private M3TaskView _view;
    private RectTransform _icon;
    private Text _healthVal;

    private void Awake() {
        _self = GetComponent<RectTransform>();
        _icon = GetChild<RectTransform>("icon");
        // Without an "icon" child, the item's own rect serves as the anchor.
        if (_icon == null) {
            _icon = _self;
        }

        _healthVal = GetChild<Text>("txt_val");
    }

    public void Setup(M3TaskType type, int val) {
        // The old view is hidden before a new one is requested, so repeated Setup calls leave one
        // view showing.
        if (_view != null) {
            _view.Visible = false;
        }
        _view = Match3TaskStorage.Instance.GetTask(_icon, type);
        if (_view != null) {
            _view.Size = _icon.sizeDelta;
        }

        if (_healthVal != null) {
            _healthVal.text = val.ToString();
        }
    }

    public M3TaskType Type {
        // Reports None when storage produced no view.
        get { return _view != null ? _view.Type : M3TaskType.None; }
    }
}
