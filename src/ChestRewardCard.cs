/*
 * Fills one reward card shown while a chest opens. Setup hands the reward to the embedded
 * RewardItem, then checks whether the resource is a ticket for some character. If it is, the card
 * shows that character's level and ticket progress toward the next ability. Otherwise it shows the
 * resource's name, its icon and how many the player holds. In the character case only one of the
 * three progress bars is turned on.
 */
using UnityEngine;
using UnityEngine.UI;


class ChestRewardCard : ExtMonoBeh
{
	RewardItem _reward;
	Text _name;
	Text _tickets;
	Image _pbBkg;
	Image _pbMaxLevel;
	Image _pbFullExp;
	Image _pbNormal;
	Text _level;
	Text _have;
	Text _haveCount;
	Image _haveIcon;
	BkgResizer _levelBkg;
	DbPers _pers;
	DbResource _res;

	protected override void OnAwake()
	{
		base.OnAwake();

		_reward = GetChild<RewardItem>("reward");
		_name = GetChild<Text>("txt_name");
		_tickets = GetChild<Text>("txt_val_card");
		_pbBkg = GetChild<Image>("progress");
		_pbMaxLevel = GetChild<Image>("progress_max_lvl");
		_pbFullExp = GetChild<Image>("progress_full_exp");
		_pbNormal = GetChild<Image>("progress_exp");
		_level = GetChild<Text>("txt_lv");
		_levelBkg = GetChild<BkgResizer>("resizer");
		_have = GetChild<Text>("txt_resources");
		_haveCount = GetChild<Text>("txt_have_count");
		_haveIcon = GetChild<Image>("have_ico");
	}

	public void Setup (DbResVal res, UniStorage storage)
	{
		_reward.Setup(0, storage, res.Id, res.Count);

		_res = DataStorage.Resources[res.Id];
		_pers = DataStorage.GetPersByTicket(res.Id);

		if (_pers != null)
		{
			UpdatePersView();
		}
		else
		{
			UpdateRes();
		}
	}

	public bool IsPersPart
	{
		get { return _pers != null; }
	}

	void UpdateRes()
	{
		_name.text = Lang.Get(_res.Name);
		_levelBkg.Visible = false;
		_have.gameObject.SetActive(true);
		_haveCount.gameObject.SetActive(true);
		_haveIcon.gameObject.SetActive(true);
		_pbMaxLevel.gameObject.SetActive(false);
		_pbFullExp.gameObject.SetActive(false);
		_pbNormal.gameObject.SetActive(false);
		// Clearing the ticket text stops an earlier character card's counter from staying visible.
		_tickets.text = "";
		_haveCount.text = DataStorage.Player.GetRes(_res.Id).Count.ToString();
		_haveIcon.sprite = ResStorage.GetSprite(_res.Icon);
	}

	void UpdatePersView()
	{
		var havePers = DataStorage.Player.HavePers(_pers.Id);
		_name.text = Lang.Get(_pers.Name);
		var oldLvl = havePers ? DataStorage.Player.GetPersLevel(_pers) : 0;
		_level.text = Lang.Get("txt_short_level_2", oldLvl);
		// The ability at the player's current level index is the next to buy, and its TicketPrice
		// is the goal the counter and bar measure against.
		var nextAbility = _pers.Ability[DataStorage.Player.GetPersLevel(_pers) - 1];
		var currentTickets = DataStorage.Player.GetRes(nextAbility.TicketId).Count;
		if (nextAbility.Cost > 0)
			_tickets.text = currentTickets + "/" + nextAbility.TicketPrice;
		else
			_tickets.text = Lang.Get("txt_max");

		_tickets.gameObject.SetActive(true);
		// A price of zero selects the max-level bar, owning at least the price selects the full
		// bar, and fewer tickets selects the normal bar. For example, 7 tickets against a price of
		// 10 shows 7/10 and fills the normal bar to 0.7.
		_pbMaxLevel.gameObject.SetActive(nextAbility.TicketPrice == 0);
		_pbFullExp.gameObject.SetActive(currentTickets >= nextAbility.TicketPrice && nextAbility.TicketPrice > 0);
		_pbNormal.gameObject.SetActive(currentTickets < nextAbility.TicketPrice);

		_haveCount.gameObject.SetActive(false);
		_haveIcon.gameObject.SetActive(false);
		_have.gameObject.SetActive(false);
		_levelBkg.Visible = true;

		if (nextAbility.Cost > 0)
			_pbNormal.fillAmount = (float)currentTickets / nextAbility.TicketPrice;
	}
}
