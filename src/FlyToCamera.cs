/*
 * Moves an object to a fixed pose under the main camera and back to where it started. Start
 * records the original parent and local pose. StartFly reparents the object to the camera, and
 * FlyBack reparents it to the saved parent. Both arm a timer that Update uses to ease local
 * position, rotation and scale toward the target.
 */
using UnityEngine;

public class FlyToCamera : MonoBehaviour
{
	public Transform objToFly;
	public float flyTime = 2f;
	public Vector3 targetPosition = new Vector3(0f, 0.17f, 10.5f);
	public Vector3 targetRotation = new Vector3(-94f, 0f, -155f);
	private float _timer;
	private Transform _target;
	private float _phase;
	private bool _inFly;
	private Transform _parent0;
	private Vector3 _pos0;
	private Quaternion _rot0;
	private Vector3 _scale0;
	private Vector3 _pos;
	private Quaternion _rot;
	private Vector3 _scale;

	private void Start()
	{
		if (objToFly == null)
		{
			objToFly = transform;
		}
		_parent0 = objToFly.parent;
		_pos0 = objToFly.localPosition;
		_rot0 = objToFly.localRotation;
		_scale0 = objToFly.localScale;
	}

	private void Update()
	{
		if (!_inFly)
		{
			return;
		}
		_timer -= Time.deltaTime;
		if (_timer < 0f)
		{
			_timer = 0f;
			_inFly = false;
		}
		_phase = 1f - _timer / flyTime;
		// Each frame interpolates from the current value with a growing phase, so the motion eases
		// out and lands exactly on the target when the phase reaches 1; halfway through, one frame
		// covers half the remaining gap.
		objToFly.localPosition = Vector3.Lerp(objToFly.localPosition, _pos, _phase);
		objToFly.localRotation = Quaternion.Lerp(objToFly.localRotation, _rot, _phase);
		objToFly.localScale = Vector3.Lerp(objToFly.localScale, _scale, _phase);
	}

	public void StartFly()
	{
		_target = Camera.main.transform;
		_pos = targetPosition;
		_rot = Quaternion.Euler(targetRotation);
		_scale = Vector3.one;
		// SetParent keeps the world pose, so the flight starts from where the object already
		// appears, with its local values now relative to the new parent.
		objToFly.SetParent(_target);
		// A non-positive flyTime is replaced by 0.1 so the phase division in Update never divides
		// by zero.
		if (flyTime <= 0f)
		{
			flyTime = 0.1f;
		}
		_timer = flyTime;
		_inFly = true;
	}

	public void FlyBack()
	{
		_target = _parent0;
		_pos = _pos0;
		_rot = _rot0;
		_scale = _scale0;
		objToFly.SetParent(_target);
		if (flyTime <= 0f)
		{
			flyTime = 0.1f;
		}
		_timer = flyTime;
		_inFly = true;
	}
}
