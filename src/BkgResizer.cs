/*
 * Every frame, even in the editor, sizes this RectTransform to the linked text's size plus a
 * margin, never below the minimum size.
 */
using UnityEngine;

[ExecuteInEditMode]
class BkgResizer : ExtMonoBeh {

	[SerializeField] private RectTransform _text;
	[SerializeField] private Vector2 _margin;
	[SerializeField] private Vector2 _minSize;
	
	private RectTransform _self;

	private void Awake() {
		_self = GetComponent<RectTransform>();
	}

	private void Update() {
		if (_text != null) {
			var size = _text.sizeDelta + _margin;
			// For example, text 100x20 with margin 10x10 and minimum 150x0 gives 150x30.
			size.x = Mathf.Max(_minSize.x, size.x);
			size.y = Mathf.Max(_minSize.y, size.y);
			_self.sizeDelta = size;
		}
	}
}
