/*
 * On awake, paints the object's Graphic a random color from the list, then later sets a chosen
 * color at once or tweens toward it.
 */
using UnityEngine;
using UnityEngine.UI;

class ColorStorage : ExtMonoBeh {

	[SerializeField] private Color[] _colors;

	private Graphic _img;

	private void Awake() {
		_img = GetComponent<Graphic>();

		if (_img != null && _colors.Length > 0) {
			_img.color = _colors[Random.Range(0, _colors.Length)];
		}
	}
	
	public Color GetColor(int idx) {
		return _colors[idx];	
	}

	public void SetColorForce(int idx) {
		if (_colors.Length == 0) return;
		// An index at or past the end falls back to the first color; for example, index 5 with
		// three colors uses 0.
		if (idx >= _colors.Length) idx = 0;
		if (_img != null) {
			_img.color = _colors[idx];
		}
	}

	public void SetColorBlend(int idx, float speed=1.5f) {
		if (_colors.Length == 0) return;
		if (idx >= _colors.Length) idx = 0;
		if (_img != null) {
			var tween = new TweenColor(speed, _img, _colors[idx]);
			tween.DoAlive(); 
		}
	}

}
