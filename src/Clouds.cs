/*
 * Drives an 8x8 grid of cells drawn into a 32x32 repeating texture on the object's MeshRenderer or
 * RawImage. SetCells records each changed cell's new state colour and a fade time. Update counts
 * those timers down, blends each cell from its old colour to its new one and writes it as a 2x2
 * block. Every pixel starts at state 0's colour, and fading stops once every timer has reached
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clouds : MonoBehaviour
{
	public float switchTime = 1.0f;

	Texture2D _tex;
	bool _doFlip;
	Color[] _colors0, _colors1;
	float[] _timers;
	int[] _states;
	Color _color;

	Color[] _stateColors = new Color[4]		// Must match the shader
	{
		new Color(0,0,0,1),
		new Color(1,0,0,0),
		new Color(0,1,0,0),
		new Color(0,0,1,0)
	};

	void Awake()
	{
	}

	void OnEnable()
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		RawImage ri = GetComponent<RawImage>();
		// The component stays enabled only if a MeshRenderer or RawImage is present.
		enabled = (ri || mr);

		_tex = new Texture2D(32, 32);
		_tex.wrapMode = TextureWrapMode.Repeat;
		for (int y = 0; y < 32; y++)
		{
			for (int x = 0; x < 32; x++)
			{
				_tex.SetPixel(x, y, _stateColors[0]);
			}
		}
		_tex.Apply();
		if (mr) mr.sharedMaterial.SetTexture("_MainTex", _tex);
		if (ri) ri.material.SetTexture("_MainTex", _tex);

		_colors0 = new Color[8 * 8];
		_colors1 = new Color[8 * 8];
		_timers = new float[8 * 8];
		_states = new int[8 * 8];
		ClearStates();
		
		Helper.Log("Working OnEnable");	
	}

	// Update is called once per frame
	void Update()
	{
		if (_doFlip)
		{
			bool stillGoing = false;
			for (int i = 0; i < _colors1.Length; i++)
			{
				_timers[i] -= Time.deltaTime;
				if (_timers[i] < 0)
				{
					_timers[i] = 0;
				}
				else
				{
					stillGoing = true;
				}
				_color = Color.Lerp(_colors0[i], _colors1[i], 1 - _timers[i] / switchTime);
				// Cell i=9 (column 1, row 1) gives x=10 and y=10, then y flips to 20, so rows run
				// downward inside the central 16x16 area.
				int x = ((i % 8) * 2) + 8;
				int y = ((i / 8) * 2) + 8;
				y = 32 - 2 - y;
				_tex.SetPixels(x, y, 2, 2, new Color[4] { _color, _color, _color, _color });
			}
			_doFlip = stillGoing;
			_tex.Apply();
		}
	}

	void ClearStates()
	{
		for (int i = 0; i < 8 * 8; i++)
		{
			_timers[i] = 0;
			// -1 matches no state, so the first SetCells call fades every cell.
			_states[i] = -1;
		}
	}

	public void SetCells(int[] statesID, float time)
	{
		// Clamping keeps the blend factor 1 - timer/switchTime between 0 and 1.
		if (time > switchTime)
		{
			time = switchTime;
		}
		if (_colors0 == null ||
			_colors0.Length != 8 * 8)
		{
			_colors0 = new Color[8 * 8];
			_colors1 = new Color[8 * 8];
			_timers = new float[8 * 8];
			_states = new int[8 * 8];
			ClearStates();
		}
		for (int i = 0; i < 8 * 8; i++)
		{
			if (_states[i] != statesID[i])
			{
				// A new fade starts from the previous target colour, not the colour shown
				// mid-fade.
				_colors0[i] = _colors1[i];
				_colors1[i] = _stateColors[statesID[i]];
				_timers[i] = time;
				_states[i] = statesID[i];
			}
		}
		_doFlip = true;
	}
}
