/*
 * A two-state toggle that shows one of two objects by its state, refreshed every frame even in the
 * editor. A sibling Button's click flips the state and fires OnChange, and setting IsOn does the
 * same without the click checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[ExecuteInEditMode]
class ExToggle : ExtMonoBeh {

	public UnityAction<ExToggle> OnChange = (ExToggle a) => { };

	[SerializeField] private GameObject _active;
	[SerializeField] private GameObject _notActive;

	[SerializeField] private bool _isOn;

	private ExToggleGroup _group;

	protected override void OnAwake() {
		base.OnAwake();
		_group = GetComponentInParent<ExToggleGroup>();
		var btn = GetComponent<Button>();
		if (btn != null) {
			btn.onClick.AddListener(OnClick);
		}
	}

	private void OnClick() {
		// Inside a group, an already-on toggle ignores clicks, so it cannot be clicked off.
		if (_isOn && _group != null) return;
		// While ScreenManager.ValidTouch is set, only names it contains respond, and each accepted
		// click is reported to Tutorial.
		if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name)) {
			return;
		}
		_isOn = !_isOn;
		OnChange(this);
		if (ScreenManager.ValidTouch != null) {
			Tutorial.Instance.OnValidTouchTouched(name);
		}
	}

	private void Update() {
		if (_active != null) {
			_active.SetActive(_isOn);
		}
		if (_notActive != null) {
			_notActive.SetActive(!_isOn);
		}
	}

	public bool IsOn {
		get { return _isOn; }
		set {
			var curVal = _isOn;
			_isOn = value;
			// The visuals refresh at once, and OnChange fires only on a real change.
			Update();
			if (curVal != _isOn) {
				OnChange(this);
			}
		}
	}
	
	protected GameObject Active {
		get { return _active; }
	}

	protected GameObject NotActive {
		get { return _notActive; }
	}

}
