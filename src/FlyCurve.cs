/*
 * Flies this object from a start point to a finish point along one of several curved paths. A
 * SetTargets call stores the end points, picks a random path, resets the timer and the trails, and
 * activates the flight. Update then counts the timer down to a progress from 0 to 1 and drives
 * position, scale and CanvasGroup alpha through their curves. While objStart or objFinish are
 * assigned, their current positions replace the stored end points every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyCurve : MonoBehaviour
{
	const int StepCount = 20;
	//-------------------------------------------------------------------------
	public Transform objStart;
	public Transform objFinish;
	Vector3 _posStart;
	Vector3 _posFinish;
	public Path[] paths;
	int _pathID;

	public AnimationCurve position;
	public AnimationCurve scale;
	public AnimationCurve canvasGroupAlpha;
	private CanvasGroup _canvasGroup;
	public float time;
	public float pathsScale = 1.0f;
	float _timer;
	public bool follow = false;
	Vector3 _lastPos;

	[HideInInspector]
	public bool _isActive = false;
	[HideInInspector]
	public bool _loop = false;
	private TrailRenderer[] _trails;
	private float[] _trailsTime;

	#region internal
	[System.Serializable]
	public class Path
	{
		public AnimationCurve curve;
		public Color color;
	}
	#endregion

	//-------------------------------------------------------------------------
	void Awake()
	{
		_trails = GetComponentsInChildren<TrailRenderer>();
		_trailsTime = new float[_trails.Length];
		for(int i = 0; i < _trails.Length; i ++)
		{
			_trailsTime[i] = _trails[i].time;
		}
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		if(!_isActive) return;

		// Keeps the progress division valid: a zero or negative duration becomes one second.
		if(time <= 0.0f) time = 1.0f;

		_timer -= Time.deltaTime;
		if(_timer < 0.0f)
		{
			// A looping flight restarts at progress 0 on a newly chosen random path. Otherwise the
			// timer is held at 0, so this last frame lands exactly on the finish.
			if(_loop)
			{
				_pathID = Random.Range(0, paths.Length);
				_timer = time;
				StartCoroutine(ResetTrail());
			}
			else
			{
				_timer = 0.0f;
				_isActive = false;
			}
		}

		if(objStart)
			_posStart = objStart.position;
		if(objFinish)
			_posFinish = objFinish.position;

		// position
		transform.position = GetPathPos(_posStart, _posFinish, paths[_pathID].curve, pathsScale, position.Evaluate(1.0f - _timer / time));

		// scale
		transform.localScale = scale.Evaluate(1.0f - _timer / time) * Vector3.one;

		// facing
		if(follow)
		{
			transform.right = transform.position - _lastPos;
			_lastPos = transform.position;
		}

		// alpha
		if(_canvasGroup)
		{
			_canvasGroup.alpha = Mathf.Clamp01(canvasGroupAlpha.Evaluate(1.0f - _timer / time));
		}
	}

	//-------------------------------------------------------------------------
	private void OnDrawGizmos()
	{
		if(objStart == null || objFinish == null) return;

		// Previews every path in its own colour as StepCount straight segments from start to
		// finish.
		for(int pid = 0; pid < paths.Length; pid++)
		{
			Vector3 pos0 = GetPathPos(objStart.position, objFinish.position, paths[0].curve, pathsScale, 0.0f);
			Vector3 pos1;
			Gizmos.color = paths[pid].color;
			for(int i = 1; i <= StepCount; i++)
			{
				pos1 = GetPathPos(objStart.position, objFinish.position, paths[pid].curve, pathsScale, (float)i / (float)StepCount);
				Gizmos.DrawLine(pos0, pos1);
				pos0 = pos1;
			}
		}
	}

	//-------------------------------------------------------------------------
	Vector3 GetPathPos(Vector3 pos0, Vector3 pos1, AnimationCurve curve, float curveScale, float normTime)
	{
		// The cross product with world forward is perpendicular to the start-to-finish line in the
		// XY plane and has the same length. The curve value offsets the straight-line point by
		// half that length times curveScale. From (0,0,0) to (2,0,0), with curve value 1 at t 0.5
		// and scale 1, the result is (1,-1,0).
		Vector3 dPos = pos1 - pos0;
		Vector3 curvedVector = Vector3.Cross(dPos, Vector3.forward);
		return pos0 + dPos * normTime + curvedVector * curve.Evaluate(normTime) / 2.0f * curveScale;
	}

	//-------------------------------------------------------------------------
	public void SetTargets(Transform objStart, Transform objFinish)
	{
		this.objStart = objStart;
		this.objFinish = objFinish;
		SetTargets(objStart.position, objFinish.position);
	}

	//-------------------------------------------------------------------------
	public void SetTargets(Vector3 posStart, Vector3 posFinish)
	{
		_posStart = posStart;
		_posFinish = posFinish;
		_pathID = Random.Range(0, paths.Length);
		_timer = time;
		StartCoroutine(ResetTrail());
        _isActive = true;
	}

	//-------------------------------------------------------------------------
	public void SetTargets(Transform objFinish)
	{
		// With no start transform, the start stays at this object's position at call time, while
		// the finish keeps following objFinish.
		this.objStart = null;
		this.objFinish = objFinish;
		SetTargets(transform.position, objFinish.position);
	}

	//-------------------------------------------------------------------------
	public void SetTargets(Vector3 posFinish)
	{
		// objStart and objFinish are left as they are, so if they are still assigned, Update
		// replaces these positions with theirs.
		SetTargets(transform.position, posFinish);
	}

	//-------------------------------------------------------------------------
	private IEnumerator ResetTrail()
	{
		if(_trails != null)
		{
			for(int i = 0; i < _trails.Length; i ++)
			{
				// Zeroing the lifetime drops the existing trail points, so the trail restarts from
				// the new start instead of joining the previous flight. Emission and the cached
				// lifetimes return two frame ends later.
				_trails[i].emitting = false;
				_trails[i].time = 0.0f;
			}
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < _trails.Length; i ++)
			{
				_trails[i].emitting = true;
				_trails[i].time = _trailsTime[i];
			}
		}
	}
}
