/*
 * Shows the five-heart price and the full label; while hearts are below StartupHearts, Update
 * calls CheckHeartsRestore each frame and re-runs Setup once the count reaches it.
 */
using UnityEngine;
using UnityEngine.UI;

class HeartBuyItem : ExtMonoBeh
{
	GameObject _limit;
	Text _price;
	Button _self;

	public Sprite FlySprite { get; private set; }

	protected override void OnAwake()
	{
		base.OnAwake();
		_limit = GetChild<Text>("txt_full").gameObject;
		_price = GetChild<Text>("txt_buy_price");
		FlySprite = GetChild<Image>("heart").sprite;
		_self = GetComponent<Button>();
	}
	public void Setup()
	{
		_limit.SetActive(DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts);
		// Five matches the count MarketWnd charges for, e.g. an OneHeartPrice of 10 shows 50.
		_price.text = (DataStorage.Contants.OneHeartPrice * 5).ToString();
	}
	void Update()
	{
		if (DataStorage.Player.Hearts < DataStorage.Contants.StartupHearts)
		{
			DataStorage.Player.CheckHeartsRestore();
			if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
			{
				Setup();
			}
		}
	}
}
