/*
 * Shows the player's coin count and refreshes it every frame from the coin resource, which is
 * fetched only if data was already loaded at Awake. With _hidePlus set, the plus icon shows only
 * while coins are zero or fewer.
 */
using UnityEngine;
using UnityEngine.UI;


class CoinResItem : ExtMonoBeh
{
	[SerializeField]
	private bool _hidePlus;

	ScoresText _count;
	Image _plus;
	Button _btn;
	Transform _pic;
	DbResVal _res;

	protected override void OnAwake()
	{
		base.OnAwake();
		_count = GetChild<ScoresText>("txt_count");
		_plus = GetChild<Image>("plus");
		_btn = GetComponent<Button>();
		_pic = GetChild<Image>("pic").transform;
		if (DataStorage.IsLoaded)
		{
			_res = DataStorage.Player.GetRes(ResId.Coin);
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		Setup();
	}

	void OnEnable()
	{
		Setup();
	}

	public void Setup ()
	{
		if (_res != null)
		{
			_count.Setup(_res.Count);
			if (_hidePlus && _plus != null)
				_plus.gameObject.SetActive(_res.Count <= 0);
		}
	}

	void Update()
	{
		if (_res != null)
		{
			_count.Value = _res.Count;
			if (_hidePlus && _plus != null)
				_plus.gameObject.SetActive(_res.Count <= 0);
		}
	}

	public Transform GetFlyTransform()
	{
		return _pic;
	}

	public void SetPlusVis(bool vis)
	{
		_plus.gameObject.SetActive(vis);
		// The button can be pressed only while the plus icon is shown.
		_btn.interactable = vis;
	}
}
