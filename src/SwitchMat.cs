/*
 * Draws a button for each material; choosing one puts it on the renderer while keeping the
 * previous _StencilMask value.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchMat : MonoBehaviour
{
	public Renderer rend;
	public List<Material> materials;
	
	private Rect r;
	private int _stencilMaskID;
    void Start()
    {

    }

    void OnGUI()
	{
		// Read on each GUI pass, before any switch happens.
		_stencilMaskID = rend.material.GetInt("_StencilMask");
		for (var i = 0; i < materials.Count; i++)
		{
			r = new Rect(100, 40*i + 40, 200, 30);
			if (GUI.Button(r, materials[i].name))
			{
				rend.material = materials[i];
				rend.material.SetInt("_StencilMask", _stencilMaskID);
			}
		}
	}
}
