/*
 * A Button that plays child Animation clips on press and release, and snaps the animated child
 * back to unit scale and zero position on enable, on disable and after an unseen release. PlayAnim
 * runs a named clip, optionally after a delay, and falls back to a half-second CanvasGroup fade
 * when no usable clip exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
class ButtonAnims : Button {

	private Animation _anims;
	private CanvasGroup _group;
	private bool _isDown;

	protected override void Awake() {
		base.Awake();
		_anims = GetComponentInChildren<Animation>();
		if (_anims != null) {
			_anims.transform.localScale = Vector3.one;
			_anims.transform.localPosition = Vector3.zero;
		}
		_group = GetComponent<CanvasGroup>();
		_isDown = false;
	}

	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerEnter(eventData);
		if (!interactable) return;
		// btn_down starts only when no clip is playing, so a press during another clip is not
		// animated.
		if (_anims != null && _anims.enabled && !_anims.isPlaying) {
			_anims.Play("btn_down");		
		}
		_isDown = true;
	}

	protected override void OnEnable() {
		base.OnEnable();
		if (_anims != null && _anims.enabled) {
			_anims.transform.localScale = Vector3.one;
			_anims.transform.localPosition = Vector3.zero;
			_isDown = false;
		}
	}

	protected override void OnDisable() {
		base.OnDisable();
		if (_anims != null) {
			_anims.transform.localScale = Vector3.one;
			_anims.transform.localPosition = Vector3.zero;
		}
		_isDown = false;
	}

	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		if (!interactable) return;
		if (_anims != null && _anims.enabled) {
			_anims.Play("btn_up");		
		}
		_isDown = false;
	}

	/// <summary>
	/// With the reference cleared, press animations and the reset in Update stop, and PlayAnim uses
	/// the CanvasGroup path.
	/// </summary>
	public void DisableAnims() {
		_anims = null;
	}

	private void Update() {
		// If mouse button 0 is up while a press is still recorded, the release was never delivered
		// here, so the child is reset.
		if (_isDown && !Input.GetMouseButton(0) && _anims != null) {
			_anims.transform.localScale = Vector3.one;
			_anims.transform.localPosition = Vector3.zero;
			_isDown = false;
		}
	}

	public bool Visible {
 		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public float PlayAnim(string clip, float delay, bool hide ) {
		if (_anims != null && _anims.enabled && _anims.GetClip(clip) != null) {
			if (delay > 0) {
				if (hide) Visible = false;
				(new TweenWait(delay, (GameObject arg0) => { if (hide) Visible = true; _anims.Play(clip); }, null)).DoAlive();
			} else {
				_anims.Play(clip);
			}
			// The returned value is the clip's length plus the delay, so it marks when the clip
			// ends.
			return _anims[clip].length + delay;
		}
		if (_group != null) {
			// btn_move fades in from 0 to 1, and any other clip fades out from 1 to 0.
			_group.alpha = clip == "btn_move" ? 0 : 1;
			(new TweenFade(0.5f, _group, clip == "btn_move" ? 1 : 0)).DoAlive();
			return 0.5f;
		}
		return 0;
	}

}
