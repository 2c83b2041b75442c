/*
 * Full-screen distortion effect that runs up to four blasts at once. Add stores a viewport
 * position and starts a timer in the first idle slot. Update counts active timers down, maps
 * elapsed time through the curves to a radius and strength, and packs them into outVector, which
 * OnRenderImage passes to the shader. The component disables itself when no slot is running, and
 * Add re-enables it. Instance refers to the most recently started object.
 */
using System;
using UnityEngine;

internal class Explosion : MonoBehaviour
{
	[Serializable]
	public class Set
	{
		public Vector2 pos;
		public float timer;
	}

	public Shader shader;
	public bool debugMode;
	public Texture2D distortMap;
	public float time;
	public float amount;
	public float radius;
	public AnimationCurve curveAmount;
	public AnimationCurve curveRadius;
	public AnimationCurve form;
	public Set[] sets = new Set[4];
	private float nTimer;
	private Material curMaterial;
	private bool _active;
	private Vector4[] outVector = new Vector4[4];

	public static Explosion Instance { get; private set; }

	/// <summary>
	/// The material is created lazily from the shader on first use and is flagged so it is neither
	/// shown nor saved with the scene.
	/// </summary>
	private Material mat
	{
		get
		{
			if (curMaterial == null)
			{
				curMaterial = new Material(shader);
				curMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return curMaterial;
		}
	}

	private void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		if (!shader || !shader.isSupported)
		{
			enabled = false;
		}
		if (shader)
		{
			mat.SetTexture("_Distort", distortMap);
		}
		Instance = this;
	}

	private void CreateDistortMap()
	{
	}

	private void OnRenderImage(RenderTexture srcTex, RenderTexture dstTex)
	{
		if (shader != null)
		{
			if (_active)
			{
				mat.SetFloat("_DebugMode", debugMode ? 1 : 0);
				mat.SetVectorArray("_X", outVector);
			}
			Graphics.Blit(srcTex, dstTex, mat);
			return;
		}
		Graphics.Blit(srcTex, dstTex);
	}

	private void OnDisable()
	{
	}

	private void Update()
	{
		_active = false;
		for (int i = 0; i < 4; i++)
		{
			if (sets[i].timer > 0f)
			{
				_active = true;
				sets[i].timer -= Time.deltaTime;
				// nTimer rises from 0 to 1 over a blast; with time 0.5 and 0.125 left it is 0.75.
				nTimer = 1f - sets[i].timer / time;
				outVector[i] = new Vector4(sets[i].pos.x, sets[i].pos.y, radius * curveRadius.Evaluate(nTimer), amount * curveAmount.Evaluate(nTimer));
			}
			else
			{
				// Idle slots send zero position, radius and amount.
				outVector[i] = Vector4.zero;
			}
		}
		enabled = _active;
		if (!debugMode)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			Add(Camera.main.ScreenToViewportPoint(Input.mousePosition));
		}
	}

	public void Add(Vector2 pos)
	{
		enabled = true;
		// If all four slots are busy, the new blast is dropped.
		for (int i = 0; i < 4; i++)
		{
			if (sets[i].timer <= 0f)
			{
				sets[i].pos = pos;
				sets[i].timer = time;
				return;
			}
		}
	}
}
