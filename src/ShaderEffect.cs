/*
 * Each frame writes the curve's value at the looping phase (time × speed) mod 1 into a
 * shared-material float.
 */
using UnityEngine;

public class ShaderEffect : MonoBehaviour
{
	public AnimationCurve curve;

	public float speed = 0f;
	Renderer _rend;
	public string setName;

	void Start()
	{
		_rend = GetComponent<Renderer>();
	}

	private void Update()
	{
		_rend.sharedMaterial.SetFloat(setName, curve.Evaluate((Time.time * speed) % 1));
	}
}
