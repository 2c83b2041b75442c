/*
 * Shows the helper characters the player owns and the details of the one selected. OnLoad finds
 * the widgets and subscribes to the toggle group. OnShow builds one pooled item per owned helper
 * and then calls RefreshHelper. RefreshHelper fills the detail panel from _selPers. Selecting a
 * toggle changes _selPers and refreshes the panel. The buttons open the upgrade, part-shop or
 * previous screen, or confirm the choice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ChoiceHelperWnd : GuiScreen
{
	Image _icon;
	Text _name;
	Text _desc;
	Text _level;
	Image _partsBar;
	Text _partsCount;
	Image _partsIcon;
	Image _back;
	Button _btnUpgrade;
	Button _btnInfo;
	HelperItem _sample;
	readonly List<HelperItem> _pool = new List<HelperItem>();
	ExToggleGroup _helpers;
	ExtMonoBeh _parts;
	/// <summary>
	/// Helper shown in the detail panel. Null means the next OnShow falls back to the player's
	/// current helper. It is cleared on back, so a fresh visit starts from the current helper.
	/// </summary>
	DbPers _selPers;

	protected override void OnLoad()
	{
		base.OnLoad();

		_icon = GetChild<Image>("helper_icon");
		_name = GetChild<Text>("txt_name");
		_desc = GetChild<Text>("txt_helper_desc");
		_level = GetChild<Text>("txt_level");
		_partsBar = GetChild<Image>("pb_level_ability");
		_partsCount = GetChild<Text>("txt_level_ability_val");
		_partsIcon = GetChild<Image>("part_icon");

		_sample = GetChild<HelperItem>("helper");

		_back = GetChild<Image>("bkg_fon");
		_parts = GetChild<ExtMonoBeh>("progrees");
		_btnUpgrade = GetChild<Button>("btn_up_abillity");
		_btnInfo = GetChild<Button>("btn_info");

		_helpers = GetChild<ExToggleGroup>("content");
		// Picking a toggle in the list is the only place that changes _selPers while the window is
		// open.
		_helpers.OnChange += OnHeleprChange;
	}

	protected override void OnShow()
	{
		base.OnShow();

		// A selection made earlier is kept while the window is reopened, for example when coming
		// back from the upgrade screen.
		if (_selPers == null)
			_selPers = DataStorage.Player.CurrentPersParams;

		int cnt = 0;
		foreach (var kvp in DataStorage.Personages)
		{
			if (DataStorage.Player.HavePers(kvp.Value.Id))
				++cnt;
		}

		// The pool is sized to the number of owned helpers, counted over the whole personage
		// table.
		Helper.ResizePool(_pool, _sample, cnt);
		_helpers.ReInit();

		// Items are filled in the order of the player's own helper list. Only the item matching
		// _selPers starts switched on.
		for (var i = 0; i < DataStorage.Player.Personages.Count; ++i)
		{
			var pers = DataStorage.Personages[DataStorage.Player.Personages[i].PersId];

			_pool[i].name = "helper" + i;
			_pool[i].Setup(pers, DataStorage.Player.GetPersLevel(pers));
			_pool[i].IsOn = pers.Id == _selPers.Id;
		}

		RefreshHelper();
	}

	public void RefreshHelper()
	{
		_icon.sprite = ResStorage.GetSprite(_selPers.Icon);
		_name.text = Lang.Get(_selPers.Name);
		_desc.text = Lang.Get(_selPers.Desc);
		_level.text = Lang.Get("txt_short_level", DataStorage.Player.GetPersLevel(_selPers) + " / " + _selPers.Ability.Count);
		_partsIcon.sprite = ResStorage.GetSprite(DataStorage.Resources[_selPers.PartId].Icon);
		_partsBar.color = Helper.ColorFromInt(DataStorage.Resources[_selPers.PartId].FonFxColor);
		// The ability index is the level minus one, clamped at zero. Levels 0 and 1 both read
		// Ability[0]; level 3 reads Ability[2].
		var lvl = DataStorage.Player.GetPersLevel(_selPers) - 1;

		if (lvl < 0)
			lvl = 0;

		var abil = _selPers.Ability[lvl];
		// A price of zero hides the part progress (see also _parts below), so the fill computed
		// next is not shown then.
		_partsBar.gameObject.SetActive(abil.PartPrice > 0);
		var cnt = DataStorage.Player.GetRes(_selPers.PartId).Count;
		_partsCount.text = cnt + "/" + abil.PartPrice;
		// With 12 parts and a price of 20, the text reads "12/20" and the bar is 0.6 full.
		_partsBar.fillAmount = (float)cnt / (float)abil.PartPrice;

		// Upgrade appears only when the helper is owned, enough parts are held and the price is
		// above zero. Info takes its place in every other case, so exactly one of the two is
		// visible.
		_btnUpgrade.gameObject.SetActive(DataStorage.Player.HavePers(_selPers.Id) && cnt >= abil.PartPrice && abil.PartPrice > 0);
		_btnInfo.gameObject.SetActive(!_btnUpgrade.gameObject.activeSelf);
		// Re-setup the matching list item so its level display follows the panel.
		for (var i = 0; i < _pool.Count; ++i)
			if (_pool[i].Pers == _selPers)
			{
				_pool[i].Setup(_selPers, DataStorage.Player.GetPersLevel(_selPers));
				break;
			}

		// The background sprite is looked up by the helper's icon name plus the "_bkg" suffix.
		_back.sprite = ResStorage.GetSprite(_selPers.Icon + "_bkg");
		_parts.Visible = abil.PartPrice > 0;
	}

	void OnHeleprChange(ExtMonoBeh sel)
	{
		for (var i = 0; i < _pool.Count; ++i)
		{
			if (_pool[i].gameObject == sel.gameObject)
			{
				_selPers = _pool[i].Pers;
				RefreshHelper();
				OnAbilityChange(null);
			}
		}
	}

	void OnAbilityChange(ExtMonoBeh item)
	{
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_info" || btn == "btn_up_abillity")
		{
			// Info and upgrade open the same screen, with the selected helper's id added to the
			// screen name.
			SwitchScreen("choice_helper_up  " + _selPers.Id);
		}
		else if (btn == "btn_up_take")
		{
			// The toggle group's selected index becomes the current helper. The choice event is
			// then sent with the updated current helper's data.
			DataStorage.Player.CurPers = _helpers.SelIdx;
			new AE_ChooseHelper(DataStorage.Player.CurrentPersParams).Send();
			base.OnBtnClick(btn, action);
		}
		else if (action != null && action.Action == "_back_")
		{
			_selPers = null;
			base.OnBtnClick(btn, action);
		}
		else if (btn == "btn_plus")
		{
			SwitchScreen("shop_part  " + _selPers.PartId);
		}
		else
			base.OnBtnClick(btn, action);
	}
}
