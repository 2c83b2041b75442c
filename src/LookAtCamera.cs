/*
 * Turns this object toward the main camera each LateUpdate while keeping its up axis on the
 * parent's chosen hold axis, negated when invert is set. The result is a billboard that can only
 * spin around that one axis.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public Axis holdAxis;
	public Axis lookAxis;
	[Range(0.0f, 1.0f)]
	public float amount = 0.5f;
	public bool invert = false;
	private Transform _parent;
	private Vector3[] _axes;

	//-------------------------------------------------------------------------
	void Awake()
	{
		_parent = transform.parent;
		_axes = new Vector3[]{
			Vector3.right,
			Vector3.up,
			Vector3.forward
		};
	}

	//-------------------------------------------------------------------------
	void Start()
	{

	}

	//-------------------------------------------------------------------------
	void LateUpdate()
	{
		Vector3 dirCam = Camera.main.transform.position - transform.position;
		Vector3 dirHold = (holdAxis == Axis.X ? _parent.right : (holdAxis == Axis.Y ? _parent.up : _parent.forward));
		if(invert)
			dirHold *= (-1.0f);

		Vector3 dirY = dirCam.normalized;
		Vector3 dirX = Vector3.Cross(dirHold, dirY).normalized;
		// This cross product yields the camera direction with its hold-axis component removed. It
		// is used as the Z column, after the right axis and the hold axis.
		dirY = Vector3.Cross(dirX, dirHold);
		Matrix4x4 m = new Matrix4x4(dirX, dirHold, dirY, Vector4.one);

		transform.rotation = m.rotation;
	}
}
