/*
 * At start, sets the render queue on the renderer's shared material, so every renderer that uses
 * that material gets it.
 */
using UnityEngine;

public class QueueHolder : MonoBehaviour
{
    //-------------------------------------------------------------------------
    public int queue = 3000;

    //-------------------------------------------------------------------------
    void Start()
    {
		Renderer rend = GetComponent<Renderer>();
		if(rend)
		{
			rend.sharedMaterial.renderQueue = queue;
		}
	}
}
