/*
 * Fades its CanvasRenderer material's _Alpha from 0 to 1 over half a second and then holds. After
 * Kill it fades back to 0 and destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class M3RoadCopy : MonoBehaviour
{
	private float _time = 0.5f;
	private float _timer;
	private int _state;

	private Material _mat;
	void Awake()
	{
		var tmp = GetComponent<CanvasRenderer>();
		_mat = tmp.GetMaterial();
	}
	void Start()
	{
		_timer = _time;
	}

	// Update is called once per frame
	void Update()
	{
		if (_state == 0)
		{
			_timer -= Time.deltaTime;
			// At timer 0.5 the cosine is near -1, giving alpha near 0; at timer 0 it gives 1.
			_mat.SetFloat("_Alpha", 0.5f + 0.5f * Mathf.Cos(_timer / _time * 3.14f));
			if (_timer < 0)
			{
				_state = 1;
			}
		}

		if (_state == 2)
		{
			_timer -= Time.deltaTime;
			_mat.SetFloat("_Alpha", 0.5f - 0.5f * Mathf.Cos(_timer / _time * 3.14f));
			if (_timer < 0)
			{
				Destroy(this.gameObject);
			}
		}
	}

	public void Kill()
	{
		_state = 2;
		_timer = _time;
	}
}
