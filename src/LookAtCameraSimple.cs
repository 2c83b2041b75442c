/*
 * Each LateUpdate points this object's forward axis at the main camera. The camera's transform is
 * cached once in Awake and is not looked up again.
 */
using UnityEngine;

public class LookAtCameraSimple : MonoBehaviour
{
	private Transform _cam;

	//-------------------------------------------------------------------------
	void Awake()
	{
		_cam = Camera.main.transform;
	}

	//-------------------------------------------------------------------------
	void Start()
	{

	}

	//-------------------------------------------------------------------------
	void LateUpdate()
	{
		transform.LookAt(_cam);
	}
}
