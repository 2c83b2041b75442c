/*
 * Shows a personage's current ability level and, below the maximum, the next level's power and
 * mana cost plus an upgrade or locked button chosen by ticket count. ShowParam indexes
 * DataStorage.Personages; upgrading pays coins, then tickets, raises the level, saves and redraws
 * through OnShow.
 */
using UnityEngine;
using UnityEngine.UI;

class PersUpWnd : GuiScreen
{
	/// <summary>
	/// Indexed by ManaChip - 3, so a ManaChip of 3 picks the first sprite.
	/// </summary>
	[SerializeField]
	Sprite[] _rybpgw;
	Image _abilityIcon;
	Image _abilityFrame;
	Text _abilityDesc;
	Text _abilityDescNext;
	Text _manaCost;
	Text _manaCostNext;
	Image _manaChip;
	Image _manaChipNext;
	Text _price;
	Text _lockPrice;
	PersItem _helper;
	NodeStorage _show;
	ExtMonoBeh _btnUpgrade;
	Image _btnLock;
	DbPers _pers;

	protected override void OnLoad()
	{
		base.OnLoad();
		_abilityIcon = GetChild<Image>("ability_icon");
		_abilityFrame = GetChild<Image>("progress");
		_abilityDesc = GetChild<Text>("txt_ability_desc");
		_abilityDescNext = GetChild<Text>("txt_ability_desc_next");
		_manaCost = GetChild<Text>("txt_mana_cost");
		_manaCostNext = GetChild<Text>("txt_mana_cost_next");
		_manaChip = GetChild<Image>("mana_chip");
		_manaChipNext = GetChild<Image>("mana_chip_next");
		_price = GetChild<Text>("txt_price");
		_lockPrice = GetChild<Text>("txt_nocard_price");

		_helper = GetChild<PersItem>("helper");
		_show = GetChild<NodeStorage>("showPlace");
		_btnUpgrade = GetChild<Animatroller>("btn_upgrade");
		_btnLock = GetChild<Image>("btn_nocards");
	}
	protected override void OnShow()
	{
		base.OnShow();

		_pers = DataStorage.Personages[ShowParam];
		int level = DataStorage.Player.GetPersLevel(_pers);

		// Levels start at 1 while Ability is zero-based, so level 2 reads Ability[1] as current
		// and Ability[2] as next.
		var abil = _pers.Ability[level - 1];
		_abilityIcon.sprite = ResStorage.GetSprite(abil.Icon);
		_abilityFrame.sprite = ResStorage.GetSprite($"Ability/{_pers.Name}_frame");
		_abilityDesc.text = string.Format(Lang.Get(abil.Name), level, abil.Power);
		_manaCost.text = Lang.Get("txt_mana_cost", abil.Cost);

		_manaChip.sprite = _rybpgw[_pers.ManaChip - 3];
		// At level == Ability.Count the last entry is current and none follows, so next-level
		// texts and both buttons are cleared.
		if (level < _pers.Ability.Count)
		{
			_price.text = abil.CoinPrice.ToString();
			_lockPrice.text = _price.text;
			_abilityDescNext.text = Lang.Get(abil.Desc, _pers.Ability[level].Power);
			_manaCostNext.text = Lang.Get("txt_mana_cost", _pers.Ability[level].Cost);
			_manaChipNext.sprite = _rybpgw[_pers.ManaChip - 3];
			_manaChipNext.gameObject.SetActive(true);

			int res = DataStorage.Player.GetRes(abil.TicketId).Count;
			// Exactly one of upgrade and locked is shown: e.g. 3 tickets against a TicketPrice of
			// 5 shows the locked button.
			_btnUpgrade.Visible = (res >= abil.TicketPrice);
			_btnLock.gameObject.SetActive(res < abil.TicketPrice);
		}
		else
		{
			_abilityDescNext.text = "";
			_manaCostNext.text = "";
			_manaChipNext.gameObject.SetActive(false);
			_btnUpgrade.Visible = false;
			_btnLock.gameObject.SetActive(false);
		}

		_helper.Setup(_pers);

		// Personage Id is 1-based; the clip name is the Animation object's name plus the level,
		// e.g. name_2, and playback stops when no such clip exists.
		GameObject nd = _show.ShowNode(_pers.Id - 1);
		if (nd != null)
		{
			Animation anims = nd.GetComponent<Animation>();
			string animElem = $"{anims.name}_{level}";
			if (anims[animElem] != null)
			{
				anims.Play($"{anims.name}_{level}");
			}
			else
			{
				anims.Stop();
			}
		}

		if (!DataStorage.Player.IsPersAbilityShowed(_pers))
		{
			DataStorage.Player.MarkPersAbilityShowed(_pers);
			Saver.DoSave();
		}
	}
	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_upgrade")
		{
			int level = DataStorage.Player.GetPersLevel(_pers);
			var abil = _pers.Ability[level - 1];
			// Upgrade requires a positive CoinPrice; coins are paid first and tickets are taken
			// only on success, so a coin shortage opens no_resources coin without touching
			// tickets.
			if (abil.CoinPrice > 0)
			{
				if (DataStorage.Player.PayRes(ResId.Coin, abil.CoinPrice, "persUp"))
				{
					DataStorage.Player.PayRes(abil.TicketId, abil.TicketPrice, "pers_up");
					DataStorage.Player.IncPersLevel(_pers);

					new AE_UpdateHelper(_pers).Send();

					Saver.DoSave();
					OnShow();

					AudioManager.Instance.PlayExternalSound("pers_upgrade", false, 0.0f, AUDIO_ID.UI);
				}
				else
				{
					SwitchScreen("no_resources coin");
				}
			}
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
