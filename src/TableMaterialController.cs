/*
 * Shows the closed-book material on awake, drives its _Lerp float from time each frame, and
 * switches to the open-book material on destroy.
 */
using UnityEngine;

public class TableMaterialController : MonoBehaviour
{
	public Material matBookClose;
	public Material matBookOpen;

	public Renderer mesh;
	public float time;

	void Awake()
	{
		mesh.sharedMaterial = matBookClose;
	}

	void Update()
	{
		mesh.sharedMaterial.SetFloat("_Lerp", time);
	}

	public void OnDestroy()
	{
		if (mesh != null)
		{
			mesh.sharedMaterial = matBookOpen;
		}
	}
}
