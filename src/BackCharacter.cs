/*
 * Page prepares a page model for its book and moves it with the book. On awake it collects and
 * name-sorts the "points" children and the skinned mesh bones, stops and clears every child
 * particle system, and moves the children of the points/misc/sfx/fx holders onto bones so they
 * follow the page's skinning. Once SetBones has supplied the book's bone list, Update copies those
 * bones' world positions and rotations onto its own bones by index. StartEmit and StopEmit raise
 * the open and close callbacks, then either play the active emitters or detach them and add a
 * ParticlesKiller. ParticlesKiller fades their colour-over-lifetime alpha to zero over one second
 * before the object is destroyed.
 */
using TMPro;
using UnityEngine;

public class Page : ExtMonoBeh
{
	public Renderer mesh;
	/// <summary>
	/// Filled before OnAwake reparents the "points" children onto bones, so these references stay
	/// valid after the move.
	/// </summary>
	[HideInInspector] public System.Collections.Generic.List<Transform> points;
	/// <summary>
	/// Stays null when mesh is not a SkinnedMeshRenderer, and that also skips the reparenting step
	/// in OnAwake.
	/// </summary>
	System.Collections.Generic.List<Transform> _bones;
	/// <summary>
	/// Matched to _bones by index in Update, so both lists must share the same name-sorted order.
	/// </summary>
	System.Collections.Generic.List<Transform> _bookBones;

	ParticleSystem[] _emitters;

	/// <summary>
	/// The book raises these as it starts and stops the page's emitters: when the page has opened
	/// and when it starts to turn away.
	/// </summary>
	public System.Action OnFinishOpen = () => { };
	public System.Action OnStartClose = () => { };

	protected override void OnAwake()
	{
		base.OnAwake();
		Transform tr = transform.Find("points");
		points = new System.Collections.Generic.List<Transform>();
		if (tr != null)
		{
			for (int a = 0; a < tr.childCount; a++)
				points.Add(tr.GetChild(a));
		}
		// Name order, not hierarchy order; as a plain string compare, "p10" sorts before "p2".
		points.Sort((Transform x, Transform y) => x.name.CompareTo(y.name));

		SkinnedMeshRenderer skin = mesh as SkinnedMeshRenderer;
		if (skin != null)
		{
			_bones = new System.Collections.Generic.List<Transform>();
			for (int a = 0; a < skin.bones.Length; a++)
				_bones.Add(skin.bones[a]);
			_bones.Sort((Transform x, Transform y) => x.name.CompareTo(y.name));
		}

		_emitters = gameObject.transform.GetComponentsInChildren<ParticleSystem>();
		for (int a = 0; a < _emitters.Length; a++)
		{
			// MainModule is a handle struct, so setting prewarm on the local copy still reaches
			// the system; StopEmittingAndClear removes live particles so nothing shows until
			// StartEmit.
			ParticleSystem.MainModule pr = _emitters[a].main;
			pr.prewarm = false;
			_emitters[a].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}

		if (_bones != null)
		{
			int boneId = 0;

			string[] slots = new string[] { "points", "misc", "sfx", "fx" };
			for (int af = 0; af < slots.Length; af++)
			{
				Transform o = transform.Find(slots[af]);
				if (o == null)
					continue;

				// Always takes child 0, because SetParent removes it from o and childCount shrinks
				// until the holder is empty.
				while (o.childCount > 0)
				{
					Transform tr0 = o.GetChild(0);
					// Picks the target bone index from the child's world position via
					// Common.FindNearestID over the sorted bones.
					boneId = Common.FindNearestID(tr0.position, _bones);
					tr0.SetParent(_bones[boneId]);
				}
			}
		}
	}

	public void SetBones(System.Collections.Generic.List<Transform> bones)
	{
		_bookBones = bones;
	}

	public void SetStencilID(int stencilID)
	{
		// Renderer.materials gives per-renderer material instances, so _StencilMask is set on this
		// page's copies, including those of child renderers.
		System.Collections.Generic.List<Material> mats = new System.Collections.Generic.List<Material>();
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int ren = 0; ren < renderers.Length; ren++)
			mats.AddRange(renderers[ren].materials);

		for (int i = 0; i < mats.Count; i++)
			mats[i].SetInt("_StencilMask", stencilID);
	}

	private void Update()
	{
		#region GG

		if (_bookBones == null)
			return;

		// Copies world transforms each frame, so the page follows the book's bones while keeping
		// its own skin.
		for (int i = 0; i < _bookBones.Count; i++)
		{
			_bones[i].position = _bookBones[i].position;
			_bones[i].rotation = _bookBones[i].rotation;
		}
		#endregion
	}

	public void StartEmit()
	{
		OnFinishOpen();
		if (_emitters == null)
			return;

		for (int i = 0; i < _emitters.Length; i++)
			if (_emitters[i].gameObject.activeSelf)
				_emitters[i].Play();
	}
	/// <summary>
	/// Emitters are unparented first, so their remaining particles outlive the page;
	/// ParticlesKiller then stops and fades them.
	/// </summary>
	public void StopEmit()
	{
		OnStartClose();
		for (int i = 0; i < _emitters.Length; i++)
		{
			if (_emitters[i].gameObject.activeSelf)
			{
				_emitters[i].transform.SetParent(null);
				_emitters[i].gameObject.AddComponent<ParticlesKiller>();
			}
		}
	}
}

public class ParticlesKiller : MonoBehaviour
{
	/// <summary>
	/// Used both as the destroy delay and as the length of the fade, so the fade ends as the object
	/// is removed.
	/// </summary>
	const float DeadTime = 1f;

	ParticleSystem ps;
	float _timer = DeadTime;
	float _alpha;
	ParticleSystem.MinMaxGradient _col;
	Color _colMin0;
	Color _colMin1;
	Color _colMax0;
	Color _colMax1;
	float[] _alphaMin0;
	float[] _alphaMin1;
	float[] _alphaMax0;
	float[] _alphaMax1;

	void Awake()
	{
		ps = GetComponent<ParticleSystem>();
		if (ps == null)
		{
			Destroy(this);
			return;
		}

		// Read once here; Update edits this copy and assigns it back to the module every frame.
		_col = ps.colorOverLifetime.color;

		// Destroy is scheduled for one second; Stop only halts emission, so existing particles
		// keep fading until then.
		Destroy(gameObject, _timer);
		ps.Stop();

		// Each fade target is the starting colour with alpha set to 0.
		_colMin0 = _col.colorMin;
		_colMin1 = _colMin0;
		_colMin1.a = 0f;
		_colMax0 = _col.colorMax;
		_colMax1 = _colMax0;
		_colMax1.a = 0f;

		if (_col.gradientMin != null)
		{
			int alphax = _col.gradientMin.alphaKeys.Length;
			// The *1 arrays are left at zero, so every gradient alpha key fades toward 0.
			_alphaMin0 = new float[alphax];
			_alphaMin1 = new float[alphax];
			for (int a = 0; a < alphax; a++)
				_alphaMin0[a] = _col.gradientMin.alphaKeys[a].alpha;
		}

		if (_col.gradientMax != null)
		{
			int alphax = _col.gradientMax.alphaKeys.Length;
			_alphaMax0 = new float[alphax];
			_alphaMax1 = new float[alphax];
			for (int a = 0; a < alphax; a++)
				_alphaMax0[a] = _col.gradientMax.alphaKeys[a].alpha;
		}
	}

	void Update()
	{
		_timer -= Time.deltaTime;
		if (_timer < 0f)
			_timer = 0f;
		// After 0.25 s, _timer is 0.75 and _alpha is 0.25; the clamp keeps _alpha at 1 once time
		// runs out.
		_alpha = 1f - _timer / DeadTime;

		_col.colorMin = Color.Lerp(_colMin0, _colMin1, _alpha);
		_col.colorMax = Color.Lerp(_colMax0, _colMax1, _alpha);

		if (_col.gradientMin != null)
		{
			// The edited key array is assigned back so that the gradient uses the new alphas.
			GradientAlphaKey[] alpha = _col.gradientMin.alphaKeys;
			for (int a = 0; a < _alphaMin0.Length; a++)
				alpha[a].alpha = Mathf.Lerp(_alphaMin0[a], _alphaMin1[a], _alpha);
			_col.gradientMin.alphaKeys = alpha;
		}

		if (_col.gradientMax != null)
		{
			GradientAlphaKey[] alpha = _col.gradientMax.alphaKeys;
			for (int a = 0; a < _alphaMax0.Length; a++)
				alpha[a].alpha = Mathf.Lerp(_alphaMax0[a], _alphaMax1[a], _alpha);
			_col.gradientMax.alphaKeys = alpha;
		}
		// The module is a struct handle; assigning color applies the faded gradient to the system.
		ParticleSystem.ColorOverLifetimeModule colGen = ps.colorOverLifetime;
		colGen.color = _col;
	}
}
