/*
 * Every frame pushes this object's world position and amount into the material.
 */
using UnityEngine;

public class CrystalLighter : MonoBehaviour {

	public Material mat;

	[Range(0, 1)] public float amount = 1;
    void Update () {
		mat.SetVector("_LightPos", transform.position);
		mat.SetFloat("_Amount", amount);
	}
}
