/*
 * Shows a rotating promo for whichever of two purchases is not yet owned: _curItem is static, so
 * each Show advances it across instances and tries at most both slots. Update refreshes the text
 * on a language change and hides the promo once its purchase is owned.
 */
using UnityEngine;
using UnityEngine.UI;

class ShopInfoItem : ExtMonoBeh
{
	[SerializeField]
	GameObject[] _icons;
	Text _desc;
	Animation _anims;

	/// <summary>
	/// Shared by all instances; -1 means none shown, so the next Show starts at slot 0.
	/// </summary>
	static int _curItem = -1;

	int _curLang = -1;
	string _curKey;

	protected override void OnAwake()
	{
		base.OnAwake();
		_desc = GetChild<Text>("txt");
		_anims = GetChild<Animation>("anim");
	}
	protected override void OnStart()
	{
		base.OnStart();
		Visible = false;
	}
	public void Show()
	{
		Visible = false;
		// Two tries: e.g. with _curItem 0 the first pass moves to 1 and shows the cup if not
		// owned, otherwise wraps to 0 and tries the chest.
		for (int i = 0; i < 2; i++)
		{
			++_curItem;
			_curItem %= 2;
			if (_curItem == 0)
			{
				if (!InappManager.HaveAucChest())
				{
					for (int j = 0; j < _icons.Length; j++)
					{
						_icons[j].SetActive(_icons[j].name == "chest");
					}
					_curKey = "txt_assortment";
					_curLang = (int)Lang.Instance.CurLang;
					_desc.text = Lang.Get(_curKey);
					Visible = true;
					_anims.Play("Button_Show");
					return;
				}
			}
			if (_curItem == 1)
			{
				if (!InappManager.HaveCoffeeCup())
				{
					for (int j = 0; j < _icons.Length; j++)
					{
						_icons[j].SetActive(_icons[j].name == "cup");
					}
					_curKey = "txt_item_buy";
					_curLang = (int)Lang.Instance.CurLang;
					_desc.text = Lang.Get(_curKey);
					Visible = true;
					_anims.Play("Button_Show");
					return;
				}
			}
			if (_curItem == 2)
			{
				Visible = false;
			}
		}
	}
	void Update()
	{
		if (_curLang >= 0 && _curLang != (int)Lang.Instance.CurLang)
		{
			_curLang = (int)Lang.Instance.CurLang;
			_desc.text = Lang.Get(_curKey);
		}

		if (_curItem == 1 && InappManager.HaveCoffeeCup())
		{
			Hide();
			_curItem = -1;
		}
		if (_curItem == 0 && InappManager.HaveAucChest())
		{
			Hide();
			_curItem = -1;
		}
	}
	public void Hide()
	{
		_anims.Play("screen_hide");
		new TweenWait(_anims["screen_hide"].length, () =>
		{
			Visible = false;
		}).DoAlive();
	}
}
