/*
 * Tracks whether one match-3 view is busy animating, and for how long. Each command starts DOTween
 * or TweenWait animations, sets _isBusy and schedules a callback that clears it. ForceBusy adds a
 * separate flag with its own timer. _busyTime holds the longest expected remaining time; it counts
 * down only when the owner calls Update each frame, and returns to -1 once neither flag is set.
 * Setup must supply the view before any command runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

class Match3Beh
{
	bool _isBusy;
	bool _forceBusy;
	float _busyTime;
	bool _isMoved;

	M3BaseView _view;
	int _cell;
	TweenWait _forceBusyWait;
	/// <summary>
	/// Delay between the start of collection and OnCollectComplete. Each collect command sets it to
	/// at least M3Const.DestroyTime.
	/// </summary>
	float _collectWaiting;

	public Match3Beh()
	{
	}

	public void Setup(M3BaseView view)
	{
		_view = view;
	}

	public float BusyTime
	{
		get { return _busyTime; }
	}

	public bool IsBusy
	{
		get { return _isBusy || _forceBusy; }
	}

	public bool IsMoved
	{
		get { return _isMoved; }
	}

	void OnCompleteBusy()
	{
		_isBusy = false;
		// _busyTime is kept while a forced busy period is still running.
		if(!_forceBusy)
		{
			_busyTime = -1f;
		}
	}

	void OnCompleteDrop()
	{
		_isMoved = false;
		if(_view.CurStage != null)
		{
			_view.CurStage.ShowDrop(M3Const.DropAnimTime);
			new TweenWait(M3Const.DropAnimTime, OnCompleteBusy).DoAlive();
		}
		else
		{
			OnCompleteBusy();
		}
	}

	public void DoMoveCmd(Vector3[] path, float duration)
	{
		_isBusy = true;
		_view.SelfRect.DOLocalPath(path, duration).SetEase(Ease.Linear);
		// The busy flag clears after the same duration as the linear local-path tween.
		new TweenWait(duration, OnCompleteBusy).DoAlive();
		_busyTime = Mathf.Max(_busyTime, duration);
	}

	public void DoMoveAndCollectCmd(Vector3[] path, int cell, float delay, float waiting)
	{
		if(_view.Health <= 0)
		{
			return;
		}
		// Waiting is raised to at least DestroyTime, so the destroy phase always gets that much
		// time.
		if(waiting < M3Const.DestroyTime)
		{
			waiting = M3Const.DestroyTime;
		}

		_collectWaiting = waiting;
		_isBusy = true;
		_cell = cell;
		// DOPath follows world-space points, unlike the local path in DoMoveCmd. Collection begins
		// only when this move ends.
		_view.SelfRect.DOPath(path, delay).SetEase(Ease.InQuad);
		new TweenWait(delay, OnCollect).DoAlive();

		_busyTime = Mathf.Max(_busyTime, delay + waiting);
	}

	public void DoTeleportCmd(Vector2 path, float duration)
	{
		_isBusy = true;
		new TweenSequence()
			.Add(new TweenScale(duration * .5f, _view.Self, 0.001f))
			.Add(new TweenMoveToLocal(0f, _view.Self, path))
			.Add(new TweenScale(duration * .5f, _view.Self, 1f));

		new TweenWait(duration, OnCompleteBusy).DoAlive();
		// Only 60% of the duration is added to _busyTime, although _isBusy stays set for the full
		// duration.
		_busyTime = Mathf.Max(_busyTime, duration * .6f);
	}

	void OnCollect()
	{
		float anim = 0f;
		if(_view.CurStage != null)
		{
			anim = _view.CurStage.ShowDestroy(_cell);
		}

		// If the stage has a real destroy animation, the view lowers its stage ahead of time and
		// refreshes its look when the animation ends. Otherwise the stage drops at once.
		if(anim > 0.001f)
		{
			_view.PreDownStage();
			new TweenWait(anim, () => _view.UpdateStageView()).DoAlive();
		}
		else
		{
			_view.DownStage();
		}

		// The wait is stretched to cover the destroy animation: waiting 0.3 with anim 0.5 sets
		// _collectWaiting to 0.5, and _busyTime too if it was lower.
		if(_collectWaiting < anim)
		{
			_collectWaiting = anim;
			if(_busyTime < _collectWaiting)
			{
				_busyTime = _collectWaiting;
			}
		}

		new TweenWait(_collectWaiting, OnCollectComplete).DoAlive();
	}

	public void OnCollectCmd(int cell, float delay, float waiting)
	{
		if(_view.Health <= 0)
		{
			return;
		}

		_cell = cell;
		_isBusy = true;
		if(waiting < M3Const.DestroyTime)
		{
			waiting = M3Const.DestroyTime;
		}
		_collectWaiting = waiting;

		new TweenWait(delay, OnCollect).DoAlive();

		_busyTime = Mathf.Max(_busyTime, delay + waiting);
	}

	void OnCollectComplete()
	{
		// The busy flag is cleared before the view is told, so the view sees IsBusy false there
		// unless a forced busy period is active.
		OnCompleteBusy();
		_view.OnCollectComplete(_cell);
	}

	public void ForceBusy(float duration)
	{
		if(_forceBusyWait != null)
		{
			TimersManager.Remove(_forceBusyWait);
		}

		// A negative duration ends any forced busy period at once. Otherwise the timer runs for
		// the whole _busyTime: ForceBusy(0.3) while _busyTime is 0.8 keeps the flag for 0.8.
		if(duration < 0f)
		{
			OnCompleteForceBusy();
		}
		else
		{
			_forceBusy = true;
			_busyTime = Mathf.Max(_busyTime, duration);
			_forceBusyWait = new TweenWait(_busyTime, OnCompleteForceBusy);
		}
	}

	void OnCompleteForceBusy()
	{
		_forceBusyWait = null;
		_forceBusy = false;
		if(!_isBusy)
		{
			_busyTime = -1f;
		}
	}

	public void Update()
	{
		// Counts down only while positive, so the idle value -1 is left as it is.
		if(_busyTime > 0f)
		{
			_busyTime -= Time.deltaTime;
		}
	}
}
