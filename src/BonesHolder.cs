/*
 * Walks each root bone's first-child chain and records every bone that has a child, together with
 * the midpoint between it and that child. The bones and mids lists stay index-aligned, and leaf
 * bones are left out. Define runs on Awake and rebuilds both lists from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonesHolder : MonoBehaviour
{
	[Header("Root Bone For Every Chain")]
	public Transform[] rootBones;
	[HideInInspector]
	public List<Transform> bones;
	[HideInInspector]
	public List<Vector3> mids;

	void Awake()
	{
		Define();
	}

	public void Define()
	{
		bones = new List<Transform>();
		mids = new List<Vector3>();
		for(var rootID = 0; rootID < rootBones.Length; rootID++)
		{
			for (var bone = rootBones[rootID]; bone.childCount > 0; bone = bone.GetChild(0))
			{
				mids.Add((bone.position + bone.GetChild(0).position) / 2f);
				bones.Add(bone);
			}
		}
	}
}
