/*
 * Shows one of several stage views as a health level, where health is the current stage index plus
 * one and starts at the last stage. Each stage change moves the index, then a refresh leaves only
 * that stage visible.
 */
using UnityEngine;

internal class M3BaseView : ExtMonoBeh {
	// vars
	[SerializeField] protected M3StageView[] Stages;
	[SerializeField] private int _scores;
	[SerializeField] private int _mana;
	// inst
	private int _curStageIdx;

	// engine
	protected override void OnAwake() {
		base.OnAwake();

		_curStageIdx = Stages.Length > 0 ? Stages.Length - 1 : 0;
		UpdateStageView();
	}

	// api
	public virtual Vector2 Size {
		get { return SelfRect.sizeDelta; }
		set {
			SelfRect.sizeDelta = value;

			for (var i = 0; i < Stages.Length; i++) {
				Stages[i].Size = value;
			}
		}
	}
	public Vector2 Pos {
		get { return SelfRect.anchoredPosition; }
		set { SelfRect.anchoredPosition = value; }
	}
	public Vector3 Position {
		get { return SelfRect.position; }
	}
	public M3StageView CurStage {
		// Null when the index is outside the array, such as -1 after health drops below one.
		get { return (( Stages.Length > _curStageIdx) && (_curStageIdx >= 0)) ? Stages[_curStageIdx] : null; }
	}

	public int Health {
		get { return _curStageIdx + 1; }
	}

	public virtual int Param1 {
		get { return 0; }
	}
	public virtual int CurParam1 {
		get { return 0; }
	}

	public int MaxHealth {
		get { return Stages.Length; }
	}

	public void SetHealth(int health) {
		// SetHealth(3) selects Stages[2]; zero or less hides every stage.
		_curStageIdx = health - 1;
		UpdateStageView();
	}

	/// <summary>
	/// Lowers the index without refreshing visibility; the change shows only after DownStage or
	/// UpdateStageView runs.
	/// </summary>
	public void PreDownStage() {
		if (_curStageIdx >= 0) {
			_curStageIdx--;
		}
	}
	public void DownStage() {
		if (_curStageIdx >= 0) {
			_curStageIdx--;
		}
		UpdateStageView();
		// Moves this view to the end of its parent's children so it draws above its siblings.
		Self.SetAsLastSibling();
	}
	public void UpStage() {
		// Wraps from the last stage back to the first.
		_curStageIdx++;
		if (_curStageIdx >= Stages.Length) {
			_curStageIdx = 0;
		}
		UpdateStageView();
	}

	public void UpdateStageView() {
		for (var i = 0; i < Stages.Length; i++) {
			Stages[i].Visible = (i == _curStageIdx);
		}
	}

	public void HideFxes() {
		for (var i = 0; i < Stages.Length; i++) {
			Stages[i].HideAll();
		}
	}

	public void DelayedHide() {
		new TweenWait(2.0f, () => { Visible = false; }).DoAlive();
	}

	public int Scores {
		get { return _scores; }
	}
	public int Mana {
		get { return _mana; }
	}

	public virtual void OnCollectComplete(int cell) {
		// empty
	}
}
