/*
 * Each LateUpdate runs after the regular Updates have moved objects. It copies every target's
 * world position and rotation onto its paired object, so that object tracks its target without
 * being parented to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BindObjects : MonoBehaviour
{
	public List<ObjPair> binds;
	//-------------------------------------------------------------------------
	#region internal
	[System.Serializable]
	public class ObjPair
	{
		public Transform target;
		public Transform obj;
	}
	#endregion

	//-------------------------------------------------------------------------
	void Start()
	{
	}

	//-------------------------------------------------------------------------
	void LateUpdate()
	{
		for (int i = 0; i < binds.Count; i++)
		{
			binds[i].obj.position = binds[i].target.position;
			binds[i].obj.rotation = binds[i].target.rotation;
		}
	}
}
