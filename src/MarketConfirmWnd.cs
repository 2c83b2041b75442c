/*
 * Confirms one market pack: ShowTag activates the NodeStorage of that name and |ShowParam| - 1
 * picks the node inside it. A ShopItem node is filled from pack data, and heart nodes set up the
 * ad, buy or infinite item they carry; each buy button passes the static OnConfirm, which
 * MarketWnd sets before switching here, to DelayedMoveBack.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class MarketConfirmWnd : GuiScreen
{
	public static UnityEngine.Events.UnityAction OnConfirm;
	[SerializeField]
	NodeStorage[] _shops;
	HeartAdsItem _ads;
	HeartBuyItem _buy;
	HeartInfItem _inf;

	protected override void OnShow()
	{
		base.OnShow();
		// MarketWnd sends a negative parameter when crystals fall short, so "heart -2" and "heart
		// 2" both select node index 1.
		int param = Mathf.Abs(ShowParam) - 1;
		for (int i = 0; i < _shops.Length; i++)
		{
			if (_shops[i] == null)
			{
				continue;
			}
			_shops[i].gameObject.SetActive(_shops[i].name == ShowTag);
			if (_shops[i].name != ShowTag)
			{
				continue;
			}
			for (int j = 0; j < _shops[i].Nodes.Length; j++)
			{
				var go = _shops[i].Nodes[j];
				if (go == null)
				{
					continue;
				}
				go.SetActive(j == param);
				if (j == param)
				{
					var shopItem = go.GetComponent<ShopItem>();
					if (shopItem != null)
					{
						// Coin packs read resource 18 and all others resource 5; pack 0 is passed
						// as the base size and price.
						var res = ShowTag == "coin" ? DataStorage.Resources[18] : DataStorage.Resources[5];
						shopItem.Setup(res, res.PackSize[param], res.PackPrice[param], res.PackSize[0], res.PackPrice[0], res.PackName[param]);
						shopItem.OnBuy = (ShopItem item) =>
						{
							DelayedMoveBack(OnConfirm);
						};
					}
					else
					{
						// Each item is fetched, set up and given a listener only while its field
						// is null; later shows reuse it without either step.
						if (_ads == null)
						{
							_ads = go.GetComponent<HeartAdsItem>();
							if (_ads != null)
							{
								_ads.Setup();
								_ads.GetComponentInChildren<Button>().onClick.AddListener(() =>
								{
									DelayedMoveBack(OnConfirm);
								});
							}
						}
						if (_buy == null)
						{
							_buy = go.GetComponent<HeartBuyItem>();
							if (_buy != null)
							{
								_buy.Setup();
								_buy.GetComponentInChildren<Button>().onClick.AddListener(() =>
								{
									DelayedMoveBack(OnConfirm);
								});
							}
						}
						if (_inf == null)
						{
							_inf = go.GetComponent<HeartInfItem>();
							if (_inf != null)
							{
								_inf.Setup();
								_inf.GetComponentInChildren<Button>().onClick.AddListener(() =>
								{
									DelayedMoveBack(OnConfirm);
								});
							}
						}
					}
				}
			}
		}
	}
}
