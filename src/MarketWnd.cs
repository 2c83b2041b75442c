/*
 * Runs the market screen: showing it sets up the four shops, lays the list out for the current
 * orientation, scrolls to the ShowTag section and, after the show animation, hides the menu page
 * or game view beneath. Heart buttons store a purchase callback in MarketConfirmWnd.OnConfirm
 * before switching to the confirm screen; OnHide, reached by btn_close or Escape, makes the hidden
 * views visible again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

class MarketWnd : GuiScreen, IPurchaseScreen
{
	[SerializeField]
	RectTransform _landscapeContent;
	[SerializeField]
	RectTransform _portraitContent;
	[SerializeField, Space(10)]
	MarketScrollData[] _shops;

	CrystalResItem _crystal;
	CoinResItem _coin;
	HeartResItem _heart;
	ScrollRect _scroller;
	ShopCrystalWnd _crystalsShop;
	ShopHeartsWnd _heartsShop;
	ShopCoinWnd _coinsShop;
	ShopCupWnd _cupShop;
	Animation _elder;
	/// <summary>
	/// Counts down in Update; PlayRandomElderAnim sets it to the clip length plus 1 to 4 seconds.
	/// </summary>
	float _nextElderAnimsTimer;
	/// <summary>
	/// Set after a show and cleared only in OnHide, so a repeated OnShow without a hide keeps the
	/// current scroll instead of jumping to ShowTag.
	/// </summary>
	bool _waitBack;
	Camera _persCamera;
	bool _needHideBook;
	/// <summary>
	/// Normalized scroll target on the active axis; -1 marks no scroll in progress, tested as above
	/// -0.5.
	/// </summary>
	float _scroolTo;

	protected override void OnLoad()
	{
		base.OnLoad();
		_crystal = GetChild<CrystalResItem>("btn_crystal");
		_coin = GetChild<CoinResItem>("btn_coin");
		_heart = GetChild<HeartResItem>("btn_heart");
		_scroller = GetChild<ScrollRect>("scroller");
		_crystalsShop = GetChild<ShopCrystalWnd>("crystal");
		_coinsShop = GetChild<ShopCoinWnd>("coin");
		_heartsShop = GetChild<ShopHeartsWnd>("heart");
		_cupShop = GetChild<ShopCupWnd>("cup");
		_elder = GetChild<Animation>("elder");
		_persCamera = GetChild<Camera>("persCamera");
	}
	protected override void OnShow()
	{
		base.OnShow();
		_crystalsShop.Setup(_crystal);
		_heartsShop.Setup(_heart);
		_coinsShop.Setup(_coin);
		_cupShop.Setup();

		OnChangeOrientation(Screen.width > Screen.height);
		if (!_waitBack)
		{
			ScrollTo(ShowTag);
		}
		_waitBack = true;

		PlayRandomElderAnim();
		_persCamera.gameObject.SetActive(true);
		StartCoroutine(HideElder());
		StartCoroutine(HideBook());
	}
	IEnumerator HideElder()
	{
		// Leaves persCamera on for three end-of-frame waits after show, then turns it off.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		_persCamera.gameObject.SetActive(false);
	}
	IEnumerator HideBook()
	{
		_needHideBook = true;
		// Waits for the show animation plus 0.1 s; if OnHide has cleared _needHideBook meanwhile,
		// nothing is hidden.
		yield return new WaitForSeconds(OnShowAnimLength + 0.1f);
		if (_needHideBook)
		{
			if (gameObject.scene.name == "menu")
			{
				MenuContext.Book.GetPage().Visible = false;
			}
			else if (gameObject.scene.name == "game")
			{
				Manager.GetScreen<GameWnd>().Visible = false;
				if (GameContext.Back != null)
				{
					GameContext.Back.Visible = false;
				}
			}
		}
	}
	void Update()
	{
		if (Screen.width > Screen.height)
		{
			// Lerp at rate 10 per second moves about a sixth of the gap per frame at 60 fps;
			// within 0.005 of the target the scroll ends.
			if (_scroolTo > -0.5f)
			{
				_scroller.horizontalNormalizedPosition = Mathf.Lerp(_scroller.horizontalNormalizedPosition, _scroolTo, 10 * Time.deltaTime);
				if (Helper.IsEqual(_scroller.horizontalNormalizedPosition, _scroolTo, 0.005f))
				{
					_scroolTo = -1;
				}
			}
		}
		else if (_scroolTo > -0.5f)
		{
			_scroller.verticalNormalizedPosition = Mathf.Lerp(_scroller.verticalNormalizedPosition, _scroolTo, 10 * Time.deltaTime);
			if (Helper.IsEqual(_scroller.verticalNormalizedPosition, _scroolTo, 0.005f))
			{
				_scroolTo = -1;
			}
		}

		_nextElderAnimsTimer -= Time.deltaTime;
		if (_nextElderAnimsTimer < 0)
		{
			PlayRandomElderAnim();
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnHide();
		}
	}
	void PlayRandomElderAnim()
	{
		string[] anims = { "swing", "hands", "showLeft", "showCrystal", "beard" };
		int rnd = Random.Range(0, anims.Length);
		_elder.CrossFade(anims[rnd], 0.3f);
		_elder.CrossFadeQueued("idle", 0.3f);
		// E.g. a 2 s clip plus a random 1 to 4 s picks the next animation after 3 to 6 s.
		_nextElderAnimsTimer = _elder[anims[rnd]].length + Random.Range(1f, 4f);
	}
	public IEnumerator OnPurchase(string sku)
	{
		yield return _crystalsShop.OnPurchase(sku);
		yield return _cupShop.OnPurchase(sku);
	}
	void LandscapeScrool(string what)
	{
		for (int i = 0; i < _shops.Length; i++)
		{
			if (_shops[i].name == what)
			{
				// ScrollerPos can fall outside 0 to 1, e.g. negative for an item whose centre lies
				// within the first viewport width, so it is clamped.
				_scroolTo = _shops[i].ScrollerPos.x;
				_scroolTo = Mathf.Clamp(_scroolTo, 0, 1);
				return;
			}
		}
	}
	void PortraitScrool(string what)
	{
		for (int i = 0; i < _shops.Length; i++)
		{
			if (_shops[i].name == what)
			{
				_scroolTo = _shops[i].ScrollerPos.y;
				_scroolTo = Mathf.Clamp(_scroolTo, 0, 1);
				return;
			}
		}
	}
	public void ScrollTo(string what)
	{
		// Waits 0.15 s and reads the orientation when it runs, not when called.
		new TweenWait(0.15f, () =>
		{
			if (Screen.width > Screen.height)
			{
				LandscapeScrool(what);
			}
			else
			{
				PortraitScrool(what);
			}
		}).DoAlive();
	}
	public override void OnHide()
	{
		base.OnHide();
		_waitBack = false;
		
		StopCoroutine(HideBook());
		_needHideBook = false;
		if (gameObject.scene.name == "menu")
		{
			MenuContext.Book.GetPage().Visible = true;
		}
		else if (gameObject.scene.name == "game")
		{
			Manager.GetScreen<GameWnd>().Visible = true;
			GameWnd.Field.UpdateFrame();
            if (GameContext.Back != null)
            {
                GameContext.Back.Visible = true;
            }
		}
	}
	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "hearts_ads")
		{
			// At StartupHearts or more, both heart offers show node_full and return before base
			// handling.
			if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
			{
				ShowNode("node_full");
				return;
			}
			else
			{
				MarketConfirmWnd.OnConfirm = () =>
				{
					AdsManager.ShowVideo(_heartsShop.OnAdsRewarded);
				};
				// Parameter 1 makes MarketConfirmWnd show node index 0 of its heart shop.
				Manager.SwitchScreen("market_confirm_purchase heart 1");
			}
		}
		else if (btn == "hearts_buy")
		{
			if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
			{
				ShowNode("node_full");
				return;
			}
			else
			{
				int count = 5;
				// Five hearts at OneHeartPrice each, e.g. 5 × 10 = 50 crystals, charged only when
				// OnConfirm is invoked.
				int price = count * DataStorage.Contants.OneHeartPrice;
				MarketConfirmWnd.OnConfirm = () =>
				{
					if (DataStorage.Player.PayRes(ResId.Crystals, price, "buyHearts"))
					{
						_heartsShop.OnBuyHearts();
						DataStorage.Player.HeartRestoreTimer = 0;
						new AE_BuyHearts("lim", false, count).Send();
					}
					else
					{
						Manager.SwitchScreen("no_resources crystal 1");
					}
				};
				int back = 2;
				// The sign only tells whether crystals suffice: "heart 2" or "heart -2", both of
				// which MarketConfirmWnd maps to node index 1.
				Manager.SwitchScreen($"market_confirm_purchase heart {(DataStorage.Player.HaveRes(ResId.Crystals, price) ? back : -back)}");
			}
		}
		else if (btn == "hearts_unlim")
		{
			MarketConfirmWnd.OnConfirm = () =>
			{
				if (DataStorage.Player.PayRes(ResId.Crystals, DataStorage.Contants.InfHeartsPrice, "buyInfHearts"))
				{
					_heartsShop.OnBuyUnlims();
					// Reports InfHeartsTime divided by 60, e.g. 7200 gives 120.
					new AE_BuyHearts("unlim", false, DataStorage.Contants.InfHeartsTime / 60).Send();
				}
				else
				{
					Manager.SwitchScreen("no_resources crystal 1");
				}
			};
			int back = 3;
			Manager.SwitchScreen($"market_confirm_purchase heart {(DataStorage.Player.HaveRes(ResId.Crystals, DataStorage.Contants.InfHeartsPrice) ? back : -back)}");
		}
		else if (btn == "btn_crystal")
		{
			ScrollTo("crystal");
			ShowTag = "crystal";
		}
		else if (btn == "btn_coin")
		{
			ScrollTo("coin");
			ShowTag = "coin";
		}
		else if (btn == "btn_heart")
		{
			ScrollTo("heart");
			ShowTag = "heart";
		}
		else if (btn == "btn_close")
		{
			OnHide();
		}
		base.OnBtnClick(btn, action);
	}
	public override void OnChangeOrientation(bool landscape)
	{
		var content = landscape ? _landscapeContent : _portraitContent;
		if (content != _scroller.content)
		{
			// Children move one at a time, re-reading the first child until the old content is
			// empty; the old content needs at least one child for GetChild(0).
			var child = _scroller.content.GetChild(0);
			while (child != null)
			{
				child.SetParent(content, false);
				child = _scroller.content.childCount > 0 ? _scroller.content.GetChild(0) : null;
			}
			_scroller.content.gameObject.SetActive(false);
			content.gameObject.SetActive(true);

			// The position on the axis being left becomes the target on the new one, so 0.4
			// vertical eases to 0.4 horizontal.
			float oldPos = landscape ? _scroller.verticalNormalizedPosition : _scroller.horizontalNormalizedPosition;

			_scroller.vertical = !landscape;
			_scroller.horizontal = landscape;
			_scroller.content = content;

			_scroolTo = oldPos;
		}
		base.OnChangeOrientation(landscape);
	}
}
