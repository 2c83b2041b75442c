/*
 * Shows one personage's abilities and lets the player pay for the next ability level. OnShow takes
 * the personage id from ShowParam and finds the current ability entry at index level minus one,
 * clamped to 0. That entry's PartPrice and CrystalPrice are the cost shown and charged. The
 * upgrade button recomputes the same entry, pays in parts and crystals, saves, and calls OnShow
 * again to redraw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class AbilityUpgradePopup : GuiScreen
{
	private readonly Text[] _abilityName = new Text[4];

	private readonly Text[] _abilityDesc = new Text[4];

	private readonly Image[] _abilityIcon = new Image[4];

	private readonly Text[] _abilityLevel = new Text[4];

	private Text _name;

	private Text _level;

	private Image _partsBar;

	private Text _partsCount;

	private Image _partsIcon;

	private Text _price;

	private DbPers _pers;

	private Button _btnUpgrade;

	private ExtMonoBeh _parts;

	private Color _lockTextColor;

	private Color _lockIconColor;

	private Material _grayscale;

    protected override void OnLoad()
	{
		base.OnLoad();
		_name = GetChild<Text>("txt_name");
		_level = GetChild<Text>("txt_level");
		_partsBar = GetChild<Image>("pb_level_ability");
		_partsCount = GetChild<Text>("txt_level_ability_val");
		_partsIcon = GetChild<Image>("part_icon");
		_price = GetChild<Text>("txt_price_up");
		for (var i = 0; i < _abilityName.Length; i++)
		{
			_abilityName[i] = GetChild<Text>("txt_ability_name" + i);
			_abilityLevel[i] = GetChild<Text>("txt_ability_level" + i);
			_abilityDesc[i] = GetChild<Text>("txt_ability_desc" + i);
			_abilityIcon[i] = GetChild<Image>("ability_icon" + i);
		}

		// Whatever colour and material ability slot 1 carries in the layout at load time becomes
		// the locked look reused for every locked slot in OnShow.
		_lockTextColor = _abilityName[1].color;
		_lockIconColor = _abilityIcon[1].color;
		// Must be read here, before OnShow replaces slot 1's material with slot 0's once that
		// ability is unlocked.
		_grayscale = _abilityIcon[1].material;
		_btnUpgrade = GetChild<Button>("btn_up_abillity");
		_parts = GetChild<ExtMonoBeh>("progrees");
	}

    protected override void OnShow()
	{
		base.OnShow();
		_pers = DataStorage.Personages[ShowParam];
		var persLevel = DataStorage.Player.GetPersLevel(_pers);
		// Level 1 and level 0 both map to entry 0. For example, level 3 gives num 2, so slots 0 to
		// 2 are drawn unlocked and slot 3 locked.
		var num = persLevel - 1;
		if (num < 0)
		{
			num = 0;
		}

		var dbAbility = _pers.Ability[num];
		_partsBar.color = Helper.ColorFromInt(DataStorage.Resources[_pers.PartId].FonFxColor);
		// A PartPrice of 0 hides the bar, so the fill computed below from a zero divisor is never
		// seen.
		_partsBar.gameObject.SetActive(dbAbility.PartPrice > 0);
		var count = DataStorage.Player.GetRes(_pers.PartId).Count;
		_partsBar.fillAmount = count / (float)dbAbility.PartPrice;
		_partsCount.text = count + "/" + dbAbility.PartPrice;
		_partsIcon.sprite = ResStorage.GetSprite(DataStorage.Resources[_pers.PartId].Icon);
		_name.text = Lang.Get(_pers.Name);
		_level.text = Lang.Get("txt_short_level", persLevel + " / " + _pers.Ability.Count);
		_price.text = dbAbility.CrystalPrice.ToString();
		// Reads Ability[0] to Ability[3], so the personage needs at least four ability entries.
		for (var i = 0; i < _abilityName.Length; i++)
		{
			_abilityName[i].text = Lang.Get(_pers.Ability[i].Name);
			_abilityDesc[i].text = Lang.Get(_pers.Ability[i].Desc);
			_abilityIcon[i].sprite = ResStorage.GetSprite(_pers.Ability[i].Icon);
			_abilityName[i].color = num >= i ? Helper.ColorFromInt(_pers.Ability[i].FrameColor) : _lockTextColor;
			_abilityDesc[i].color = num >= i ? Color.white : _lockTextColor;
			_abilityIcon[i].color = num >= i ? Color.white : _lockIconColor;
			// Slot 0 is never changed here because its level colour and material are the unlocked
			// reference for the other slots.
			if (i > 0)
			{
				_abilityLevel[i].color = num >= i ? _abilityLevel[0].color : _lockTextColor;
				_abilityIcon[i].material = num >= i ? _abilityIcon[0].material : _grayscale;
			}
		}

		// Shown only when enough parts are held and the entry has a part cost.
		_btnUpgrade.gameObject.SetActive(count >= dbAbility.PartPrice && dbAbility.PartPrice > 0);
		// The parts block is hidden for personages the player does not own.
		_parts.Visible = dbAbility.PartPrice > 0 && DataStorage.Player.HavePers(_pers.Id);
	}

    protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_shop")
		{
			SwitchScreen("shop");
		}
		else if (btn == "btn_up_abillity")
		{
			var persLevel = DataStorage.Player.GetPersLevel(_pers);
			// Same clamped index as in OnShow, read again so the charge matches the current level
			// at click time.
			var num = persLevel - 1;
			if (num < 0)
			{
				num = 0;
			}

			var dbAbility = _pers.Ability[num];
			if (DataStorage.Player.GetRes(_pers.PartId).Count >= dbAbility.PartPrice)
			{
				// Parts are checked first, so a player short of both goes to the part shop rather
				// than the bank.
				if (DataStorage.Player.GetRes(DbResVal.CrystalsId).Count < dbAbility.CrystalPrice)
				{
					SwitchScreen("bank");
				}
				else
				{
					// Raises the level, pays both prices, sends the update event and saves. OnShow
					// then redraws with the next entry.
					DataStorage.Player.IncPersLevel(_pers);
					DataStorage.Player.PayRes(DbResVal.CrystalsId, dbAbility.CrystalPrice, "pers_up");
					DataStorage.Player.PayRes(_pers.PartId, dbAbility.PartPrice, "pers_up");
					new AE_UpdateHelper(_pers).Send();
					Saver.DoSave();
					OnShow();
				}
			}
			else
			{
				// Opens the part shop with the personage's part id appended to the screen name.
				SwitchScreen("shop_part  " + _pers.PartId);
			}
		}
		else if (btn == "btn_plus")
		{
			SwitchScreen("shop_part  " + _pers.PartId);
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
