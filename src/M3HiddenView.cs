/*
 * Visual for a hidden object spanning Width by Height cells of a match-3 field. Setup resets its
 * look and registers it as the HiddenView of every covered cell. DoCollect lifts its stage view to
 * the field, plays the optional idle clip, then flies it to the task target. After the down time,
 * it reports the collection to every level task. IsBusy stays true for the whole sequence.
 */
using UnityEngine;
using UnityEngine.Events;

internal class M3HiddenView : M3BaseView
{
	[SerializeField]
	private int _width;

	[SerializeField]
	private int _height;

	[Space(5f)]
	[SerializeField]
	private M3CellType _cover;

	[Space(5f)]
	[SerializeField]
	private AnimationClip _idle;

	[Space(5f)]
	[SerializeField]
	private float _upTime;

	[SerializeField]
	private float _idleTime;

	[SerializeField]
	private float _downTime;

	private Animation _anims;

	private FlyBezierItem _fly;

	public int Width => _width;

	public int Height => _height;

	public M3CellType Cover => _cover;

	public bool IsBusy
	{
		get;
		private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		_anims = GetComponentInChildren<Animation>();
		if (_idle != null)
		{
			_anims.AddClip(_idle, _idle.name);
		}
		_fly = GetComponent<FlyBezierItem>();
	}

	public void Setup(M3Hidden hidden, M3FieldView field, int cell)
	{
		SetHealth(1);
		_anims.transform.localScale = Vector3.one;
		if (Width > Height)
		{
			_anims.transform.localRotation = Quaternion.identity;
		}
		_anims.transform.localScale = Vector3.one;
		_anims.GetComponent<CanvasGroup>().alpha = 1f;
		for (int i = 0; i < _height; i++)
		{
			for (int j = 0; j < _width; j++)
			{
				// Cells are row-major with stride M3Field.Width: a 2x2 object at cell 10 on a
				// 9-wide field covers 10, 11, 19 and 20.
				field.Place(cell + j + i * M3Field.Width).Cell.HiddenView = this;
			}
		}
		CurStage.View.anchoredPosition = Vector2.zero;
		CurStage.Visible = false;
	}

	public float DoCollect(M3FieldView field, Transform task)
	{
		IsBusy = true;
		RectTransform mirror = CurStage.View;
		// Reparenting with the world position kept lets the view move to the field's parent
		// without jumping.
		Self.SetParent(field.Self.parent, worldPositionStays: true);
		new TweenMoveTo(_upTime, mirror, field.Self.position + Vector3.back * 0.25f).DoAlive();
		if (_idle != null)
		{
			_anims.PlayQueued(_idle.name);
		}
		new TweenWait(_idleTime, delegate
		{
			_fly.Setup(mirror, task, 1f / _downTime);
			new TweenWait(_downTime, delegate
			{
				CollectComplete(field);
			}).DoAlive();
		}).DoAlive();
		// Returns the total sequence length so callers can wait for it.
		return _upTime + _idleTime + _downTime;
	}

	private void CollectComplete(M3FieldView field)
	{
		DownStage();
		for (int i = 0; i < GameData.Level.Tasks.Length; i++)
		{
			GameData.Level.Tasks[i].OnCollect(M3ChipType.None, M3ChipBonus.None, M3CellType.Simple, Param1, Scores);
			GameData.Level.Tasks[i].OnCollect(M3TaskType.Hidden, 1);
		}
		field.PlaySound(M3SndEvent.TaskComplete, 3, 0f);
		IsBusy = false;
	}

	public void MakeVisible()
	{
		CurStage.Visible = true;
	}
}
