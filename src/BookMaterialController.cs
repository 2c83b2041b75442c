/*
 * Each frame, copies the time value into the _LightMapEffect float of the cover and page
 * materials.
 */
using UnityEngine;

public class BookMaterialController : MonoBehaviour
{
	public Material matCover; 
	public Material matPages; 

	public float time;
	
	void Start () {
		
	}
	
	void Update () {
		matCover.SetFloat("_LightMapEffect", time);
		matPages.SetFloat("_LightMapEffect", time);
	}
}
