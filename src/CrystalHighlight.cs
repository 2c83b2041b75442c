/*
 * Feeds a cubemap and this object's world position to a list of materials. Start assigns the
 * cubemap to "_Cube" once, Update pushes "_LightPos" every frame while active, and OnDestroy
 * zeroes that vector and clears the texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrystalHighlight : MonoBehaviour
{
	public bool active;
	[Range(0f, 1f)]
	public float amount;
	public Cubemap cubeMap;
	public List<Material> mats;
	private Vector4 vector;
	private Vector3 p;

	private void Start()
	{
		if (!cubeMap)
		{
			Debug.Log("CubeMap is empty in Crystal HighLight");
			return;
		}
		for (int i = 0; i < mats.Count; i++)
		{
			if (mats[i])
			{
				mats[i].SetTexture("_Cube", cubeMap);
			}
		}
	}

	private void Update()
	{
		if (!active)
		{
			return;
		}
		p = transform.position;
		// Packs the position into xyz and the highlight amount into w, so position (1,2,3) with
		// amount 0.5 becomes (1,2,3,0.5).
		vector = new Vector4(p.x, p.y, p.z, amount);
		for (int i = 0; i < mats.Count; i++)
		{
			if (mats[i])
			{
				mats[i].SetVector("_LightPos", vector);
			}
		}
	}

	private void OnDestroy()
	{
		vector = Vector4.zero;
		for (int i = 0; i < mats.Count; i++)
		{
			if ((bool)mats[i])
			{
				mats[i].SetVector("_LightPos", vector);
				mats[i].SetTexture("_Cube", null);
			}
		}
	}
}
