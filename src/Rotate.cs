/*
 * Spins this object each frame about its parent's right, up or forward axis, at speed degrees per
 * second. The axis is chosen by the integer value of axis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public Axis axis;
	public float speed;

	//-------------------------------------------------------------------------
	private Vector3[] _axes;
	private Transform _parent;

	//-------------------------------------------------------------------------
	void Awake()
	{
		_parent = transform.parent;
	}

	//-------------------------------------------------------------------------
	void Start()
	{

	}

	//-------------------------------------------------------------------------
	void Update()
	{
		// Rebuilt every frame, so the current axes of a rotating parent are used.
		_axes = new Vector3[]{
			_parent.right, 
			_parent.up, 
			_parent.forward 
		};

		transform.Rotate(_axes[(int)axis], speed * Time.deltaTime);
	}
}
