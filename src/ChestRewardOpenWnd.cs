/*
 * Runs the chest reward screen in three modes chosen in OnShow. A "static" tag shows rewards the
 * caller placed in the static Rewards field. A match-3 context with no tag computes
 * level-completion rewards and progress. Any other show offers a paid or ad-funded chest and
 * previews contents rolled in advance. GainRewards credits the player when the screen shows or
 * when the chest is paid for, and picks one item that may be doubled; the ShowRewards coroutine
 * then reveals cards one by one, and ShowChestFinal lists everything.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


class ChestRewardOpenWnd : GuiScreen
{
	/// <summary>
	/// The caller sets this before a static show; the match-3 path overwrites it with the mission's
	/// reward list.
	/// </summary>
	public static DbResVal[] Rewards;
	public static string RewardSource;
	/// <summary>
	/// Three rewards are rolled in advance for each chest kind and kept in static fields, so the
	/// preview stays the same across openings. ShowChestFinal rolls new ones only after that chest
	/// is opened.
	/// </summary>
	static DbResVal[] _rewardAds;
	static DbResVal[] _rewardBuy;


	[SerializeField]
	private NodeStorage _chests;
	[Space(5)]
	[SerializeField]
	private AudioClip[] _sounds;
	[Space(5)]
	[SerializeField]
	private AudioClip _clipOpenChest;
	[SerializeField]
	private AudioClip _clipFinal;

	ExtMonoBeh _btnBuyChest;
	ExtMonoBeh _btnX2;
	ExtMonoBeh _btnNext;
	ExtMonoBeh _btnAds;
	ExtMonoBeh _btnOpen;

	readonly List<RewardItem> _pool = new List<RewardItem>();
	RewardPrefabStorage _storage;
	RewardItem _sample;
	RewardItem _itemX2;
	Text _chestPrice;
	/// <summary>
	/// The single granted reward that the x2 button can double; it is null when nothing qualifies
	/// and after doubling.
	/// </summary>
	DbResVal _x2Place;
	bool _isCurrent;
	bool _isGame;
	bool _isMatch3;

	ChestRewardCard _rewardCard;
	Animation _cardAnims;
	Animation _chestAnims;
	Animation _listAnims;
	Animation _chest3dAnims;
	Text _chestName;
	Text _title;
	Text _rewardFinal;
	Text _txtContains;
	DbResVal[] _rewardGame;
	int _chestSkin;

	/// <summary>
	/// Set before switching to the character screen, so the next OnShow returns at once instead of
	/// rebuilding the screen and granting rewards again.
	/// </summary>
	bool _waitReturn;
	/// <summary>
	/// True while a revealed card is waiting for the next button; ShowRewards polls it.
	/// </summary>
	bool _waitNext;
	

	protected override void OnLoad()
	{
		base.OnLoad();

		_btnBuyChest = GetChild<Animatroller>("btn_buy_chest");
		_btnX2 = GetChild<Animatroller>("btn_reward_x2");
		_btnNext = GetChild<Animatroller>("btn_next");
		_btnAds = GetChild<Animatroller>("btn_open_ads");
		_btnOpen = GetChild<Animatroller>("btn_open");

		_storage = GetComponent<RewardPrefabStorage>();
		_sample = GetChild<RewardItem>("item");
		_chestPrice = GetChild<Text>("txt_price");
		_itemX2 = GetChild<RewardItem>("item_x2");
		_chestAnims = GetChild<Animation>("chest");
		_rewardCard = GetChild<ChestRewardCard>("rewards_open");
		_cardAnims = _rewardCard.GetComponent<Animation>();
		_listAnims = GetChild<Animation>("rewards_final");
		_chestName = GetChild<Text>("txt_chest_name");
		_title = GetChild<Text>("txt_grats");
		_rewardFinal = GetChild<Text>("txt_reward_final");
		_txtContains = GetChild<Text>("txt_contains");
	}

	protected override void OnShow()
	{
		base.OnShow();

		if (_waitReturn)
		{
			_waitReturn = false;
			return;
		}

		HideNodes();
		_rewardCard.Visible = false;
		// GameContext means a finished level. The editor context also counts as match-3 but skips
		// the progress updates in ShowMatch3Reward.
		_isGame = ScreenManager.CurManager is GameContext;
		_isMatch3 = _isGame || ScreenManager.CurManager is M3EditorContext;
		_chestName.gameObject.SetActive(!_isMatch3 && ShowTag != "static");
		_title.gameObject.SetActive(_isMatch3 || ShowTag == "static");
		ShowNode("chest");

		if (ShowTag == "static")
		{
			// The skin index picks the chest model in _chests: 2 for the comfort source, 3 for
			// auction and 0 otherwise.
			int skin = 0;
			if (RewardSource == "comforting")
				skin = 2;
			else if (RewardSource == "chest_auction")
				skin = 3;

			ShowStaticReward(skin);
			_chestAnims.Play("chest_reward_center");
			if (_chestSkin == 0)
				AudioManager.Instance.PlayExternalSound("chest_green_close_idle", true, 0f, 1);
			else
				AudioManager.Instance.PlayExternalSound("chest_blue_close_idle", true, 0f, 1);

			if (RewardSource == "comforting")
			{
				_chestName.gameObject.SetActive(true);
				_title.gameObject.SetActive(false);
				_chestName.text = Lang.Get("txt_comfort_reward");
			}
		}
		else if (_isMatch3 && string.IsNullOrEmpty(ShowTag))
		{
			ShowMatch3Reward();
			_chestAnims.Play("chest_reward_center");
		}
		else
		{
			_txtContains.gameObject.SetActive(true);
			_rewardFinal.gameObject.SetActive(false);
			// ShowParam 1 selects the ad-funded chest with skin 0; any other value selects the
			// paid chest with skin 1.
			var isAds = ShowParam == 1;

			_chestSkin = isAds ? 0 : 1;

			_chest3dAnims = _chests.ShowNode(_chestSkin).GetComponent<Animation>();
			_chestAnims.Play("chest_reward_up_fast");
			_btnBuyChest.Visible = !isAds;
			_btnAds.Visible = isAds && AdsManager.IsVadLoaded;
			_btnX2.Visible = false;
			_btnNext.Visible = false;
			_btnOpen.Visible = false;
			_chestPrice.text = DataStorage.Contants.ChestPrice.ToString();

			if (_rewardBuy == null)
			{
				_rewardBuy = new DbResVal[3];
				var dt = DataStorage.GetDropTable("buy_chest");
				GenReward(_rewardBuy, dt);
			}
			if (_rewardAds == null)
			{
				_rewardAds = new DbResVal[3];
				var dt = DataStorage.GetDropTable("free_chest");
				GenReward(_rewardAds, dt);
			}
			_chestName.text = Lang.Get(DataStorage.GetDropTable(isAds ? "free_chest" : "buy_chest").Name);

			if (!isAds)
			{
				ShowRewardList(_rewardBuy);
			}
			else
			{
				ShowRewardList(_rewardAds);
			}

			if (_chestSkin == 0)
				AudioManager.Instance.PlayExternalSound("chest_green_close_idle", true, 0f, 1);
			else
				AudioManager.Instance.PlayExternalSound("chest_blue_close_idle", true, 0f, 1);
		}

		// Static rewards are credited as soon as the screen shows, before the open button is
		// pressed.
		if (ShowTag == "static")
			GainRewards(_rewardGame, RewardSource);

		// Every branch above sets _chest3dAnims, either directly or through ShowStaticReward, so
		// the idle clip can play here with the ready clip queued after it.
		_chest3dAnims.Play("chest_idle");
		_chest3dAnims.PlayQueued("chest_ready");
	}

	void ShowRewardList (DbResVal[] rewards)
	{
		ShowNode("rewards_final");
		_listAnims.Play("Button_Show");
		// Disabled resources are counted first so the pool matches the visible count, then the
		// items are filled in order with a 0.1 s stagger. For example, three rewards with one
		// disabled give two items, delayed 0 and 0.1.
		int discard = 0;
		for (int i = 0; i < rewards.Length; i++)
		{
			if (DataStorage.Resources[rewards[i].Id].Disable)
			{
				discard++;
			}
		}
		Helper.ResizePool(_pool, _sample, rewards.Length - discard);
		float delay = 0f;
		int current = 0;
		for (int i = 0; i < rewards.Length; i++)
		{
			if (DataStorage.Resources[rewards[i].Id].Disable)
			{
				continue;
			}

			_pool[current++].Setup(delay, _storage.Storage, rewards[i].Id, rewards[i].Count);
			delay += 0.1f;
		}
	}

	/// <summary>
	/// Shows only the open button and fills the list from Rewards, then hides the list until
	/// ShowChestFinal turns it back on.
	/// </summary>
	void ShowStaticReward (int chestIdx)
	{
		_chestSkin = chestIdx;
		_btnBuyChest.Visible = false;
		_btnX2.Visible = false;
		_btnNext.Visible = false;
		_btnOpen.Visible = true;
		_btnAds.Visible = false;
		_chest3dAnims = _chests.ShowNode(_chestSkin).GetComponent<Animation>();
		_rewardGame = Rewards;
		ShowRewardList(_rewardGame);

		_listAnims.gameObject.SetActive(false);
	}

	void ShowMatch3Reward ()
	{
		// Starts from the mission's first-completion rewards. The branches below may replace them,
		// and a reference comparison at the end picks the chest skin and decides whether
		// first-completion gains are recorded.
		Rewards = DbMissions.CurMission.RewardFirst;
		if (_isGame)
		{
			if (GameData.Statistic.video_mana || GameData.Statistic.video_moves)
			{
				DataStorage.Player.RepeatBonus--;
				DataStorage.Player.RepeatBonus %= 2;
			}

			// Outside publish builds, finishing a level past the recorded progress moves progress
			// up to that level.
			if (!LoaderContext.IsPublishBuild && DataStorage.Player.Progress.LevelId < GameData.LevelId)
			{
				DataStorage.Player.Progress.LevelId = GameData.LevelId;
				DataStorage.Player.Progress.Stage = GameData.Level.Stage;
				DataStorage.Player.Progress.BoostRewarded = true;
			}
			if (GameData.InDevelopGlory)
			{
				// Categories rotate in order and wrap by their count. A random level is redrawn
				// until its id and stage differ from the stored ones.
				DataStorage.Player.DevCategory++;
				DataStorage.Player.DevCategory %= DataStorage.DevLevels.Categories.Count;
				var curLevel = DataStorage.DevLevels.GetCategory(DataStorage.Player.DevCategory).GetRandomLevel();
				while (curLevel.LevelId == DataStorage.Player.DevLevelId && curLevel.Stage == DataStorage.Player.DevLevelStage)
				{
					curLevel = DataStorage.DevLevels.GetCategory(DataStorage.Player.DevCategory).GetRandomLevel();
				}
				DataStorage.Player.DevLevelId = curLevel.LevelId;
				DataStorage.Player.DevLevelStage = curLevel.Stage;
			}
			// This is computed after the progress updates above, so a level just jumped to counts
			// as current.
			_isCurrent = DataStorage.Player.Progress.LevelId == GameData.LevelId;
			var uinfo = FacebookData.GetUserInfo(DataStorage.Player.Vid);
			// The shared user progress only moves forward, and a SetUserCmd is issued each time it
			// moves.
			if (uinfo != null && uinfo.Progress < DataStorage.Player.Progress.LevelId)
			{
				uinfo.Progress = DataStorage.Player.Progress.LevelId;
				new SetUserCmd().DoIt();
			}

			// Отдельная логика наград для событий.
			if (GameData.InDevelopGlory)
			{
				// In this mode only entries with id 18 and crystal entries are kept, and every
				// other reward of the mission is dropped.
				var newsRegionRewards = new List<DbResVal>();

				for (int i = 0; i < DbMissions.CurMission.RewardFirst.Length; i++)
				{
					// Сваливаем все билеты в топ.
					if (DbMissions.CurMission.RewardFirst[i].Id == 18)
						newsRegionRewards.Add(DbMissions.CurMission.RewardFirst[i]);

					if (DbMissions.CurMission.RewardFirst[i].Id == (int)ResId.Crystals)
					{
						// For difficulty group 5, the fraction left after multiplying is carried
						// in DiamondTail to the next award. For example, count 3 with multiplier
						// 1.5 and tail 0.2 gives 4.7, so 4 crystals are paid and 0.7 is kept; a
						// result under one adds nothing now.
						if (DataStorage.Player.AB_Difficulty == 5)
						{
							// Отдельный коэфициент для бриллиантов.
							var newsRegionCrystals = DbMissions.CurMission.RewardFirst[i].Count * DataStorage.Contants.MultDiamondDevPage + DataStorage.Player.DiamondTail;
							var crystalsCount = new DbResVal(ResId.Crystals, (int)newsRegionCrystals);
							DataStorage.Player.DiamondTail = newsRegionCrystals - crystalsCount.Count;

							if (crystalsCount.Count > 0)
							{
								newsRegionRewards.Add(crystalsCount);
							}
						}
						else
						{
							newsRegionRewards.Add(DbMissions.CurMission.RewardFirst[i]);
						}
					}
				}

				Rewards = newsRegionRewards.ToArray();
			}
			else if (!_isCurrent)
			{
				// Уровень из прошлого - просто кормим вторичной наградой.
				Rewards = DbMissions.CurMission.Reward;
			}
			else if (_isCurrent)
			{
				// Uses the same tail carry with the completion multiplier. CanX2 is copied over
				// because a new DbResVal is built.
				var gameRewards = new List<DbResVal>();

				// Для нового уровня - особая наград, которая зависит от того, 
				// прошёл ли пользователь уровень не в первый раз.
				for (int i = 0; i < DbMissions.CurMission.RewardFirst.Length; i++)
				{
					if (DataStorage.Player.AB_Difficulty == 5 && 
						DbMissions.CurMission.RewardFirst[i].Id == (int)ResId.Crystals)
					{
						// Модификатор бриллиантов на экране куписта.
						var mult = DataStorage.Contants.MultDiamondComplete;
						var v = DbMissions.CurMission.RewardFirst[i].Count * mult + DataStorage.Player.DiamondTail;
						var newResources = new DbResVal(ResId.Crystals, (int)v);
						DataStorage.Player.DiamondTail = v - newResources.Count;
						newResources.CanX2 = DbMissions.CurMission.RewardFirst[i].CanX2;

						if (newResources.Count > 0)
						{
							gameRewards.Add(newResources);
						}
					}
					else
					{
						gameRewards.Add(DbMissions.CurMission.RewardFirst[i]);
					}
				}

				// Rewards is replaced only when SequenceEqual finds a difference. Otherwise it
				// keeps the mission array reference that the comparisons further down test.
				if (!gameRewards.SequenceEqual(DbMissions.CurMission.RewardFirst))
					Rewards = gameRewards.ToArray();

				// Beating the recorded stage moves the stored stage one past the one just played.
				if (DataStorage.Player.Progress.Stage <= GameData.Level.Stage)
				{
					DataStorage.Player.Progress.Stage = GameData.Level.Stage + 1;
				}

				// Levels are grouped 30 to a page, so level 45 gives page 1 and index 14, whose
				// Stages entry is that level's stage count. Without page params one stage is
				// assumed.
				int currentStage = (GameData.LevelId - 1) / 30;
				int levelInPage = (GameData.LevelId - 1) - currentStage * 30;

				// When we progress on next level if current stage id is last.
				if ((DataLoader.CurPageParams != null ? DataLoader.CurPageParams.Stages[levelInPage] : 1) <= DataStorage.Player.Progress.Stage)
				{
					DataStorage.Player.Progress.LevelId++;
					DataStorage.Player.Progress.Stage = 0;
					DataStorage.Player.Progress.BoostRewarded = false;
				}
			}

			// increase hearts count
			if (DataStorage.Player.Hearts < DataStorage.Contants.StartupHearts)
			{
				DataStorage.Player.Hearts++;
				// Reaching the startup count resets the restore timer.
				if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
				{
					DataStorage.Player.HeartRestoreTimer = 0;
				}
			}

			Saver.DoSave();
			GameData.Statistic.Send(true);

			// The page number is the level id divided by 30; a different page flags the menu to
			// open the next page.
			if (_isCurrent && DataStorage.Player.LastBookPage != GameData.LevelId / 30)
			{
				MenuContext.OpenNextPage = true;
			}
		}

		// The mission chest skin applies only while Rewards is still the mission's own array; a
		// replaced list uses skin 0.
		ShowStaticReward(Rewards == DbMissions.CurMission.RewardFirst ? DbMissions.CurMission.ChestIdx : 0);
		GainRewards(_rewardGame, "match3");

		// First-completion gains are recorded only in a real game and only for the unmodified
		// list.
		if (_isGame && Rewards == DbMissions.CurMission.RewardFirst)
		{
			for (int i = 0; i < Rewards.Length; i++)
			{
				DataStorage.Player.GainRewardFirst(Rewards[i]);
			}
		}

		// Unlocking a character switches to its screen, and _waitReturn makes the following OnShow
		// skip setup.
		if (DbMissions.CurMission.RewardPers > 0 &&
			!DataStorage.Player.HavePers(DbMissions.CurMission.RewardPers))
		{
			DataStorage.Player.AddPers(DbMissions.CurMission.RewardPers);
			Saver.DoSave();

			_waitReturn = true;
			Manager.SwitchScreen("pers  " + DbMissions.CurMission.RewardPers);
		}
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_open_ads")
		{
			AdsManager.ShowVideo(OnBuyAds);
		}
		else if (btn == "btn_open")
		{
			_btnOpen.Visible = false;
			_chest3dAnims.Play("chest_open");
			AudioManager.Instance.PlaySound(_clipOpenChest);
			StartCoroutine(ShowRewards(_rewardGame));
		}
		else if (btn == "btn_next")
		{
			// During the reveal, a press only releases the waiting card; presses after the summary
			// leave the screen.
			if (_waitNext)
			{
				_waitNext = false;
				_btnNext.Visible = false;
				return;
			}
			// Leaving with an x2 reward not yet doubled sends the x2 event with a false flag.
			if (_x2Place != null && _isGame)
			{
				new AE_GainMatch3X2(false, (ResId)_itemX2.ResId).Send();
			}

			if (_isGame)
				ReturnToMenu();
			else
				Manager.MoveScreenBack();
		}
		else if (btn == "btn_close" && _isMatch3)
		{
			if (_x2Place != null)
			{
				new AE_GainMatch3X2(false, (ResId)_itemX2.ResId).Send();
			}

			ReturnToMenu();
		}
		else if (btn == "btn_reward_x2")
		{
			// Visibility is rechecked on click. When HaveCoffeeCup is true the double is granted
			// at once, otherwise it is granted after a rewarded video.
			_btnX2.Visible = _x2Place != null && (AdsManager.IsVadLoaded || InappManager.HaveCoffeeCup());
			if (_btnX2.Visible)
			{
				if (InappManager.HaveCoffeeCup())
				{
					OnAdsRewarded();
				}
				else
				{
					AdsManager.ShowVideo(OnAdsRewarded);
				}
			}
		}
		else if (btn == "btn_buy_chest")
		{
			// If PayRes fails, the player is sent to the missing-crystals screen; on success
			// rewards are credited before the opening animation.
			if (DataStorage.Player.PayRes(ResId.Crystals, DataStorage.Contants.ChestPrice, "chest"))
			{
				_chestAnims.Play("chest_reward_down");
				GainRewards(_rewardBuy, "chest");
				_btnBuyChest.Visible = false;
				_chest3dAnims.Play("chest_open");
				if (_chestSkin == 0)
					AudioManager.Instance.PlaySound(_clipOpenChest);
				else
					AudioManager.Instance.PlayExternalSound("chest_blue_open", false, 0f, 1);
				StartCoroutine(ShowRewards(_rewardBuy));
				new AE_BuyLootbox("crystals").Send();
			}
			else
			{
				SwitchScreen("no_resources crystal");
			}
		}
		else base.OnBtnClick(btn, action);
	}

	void ReturnToMenu ()
	{
		// The comfort flow returns to the level info screen after a short delay instead of loading
		// the menu scene.
		if (RewardSource == "comforting")
		{
			DelayedSwitch("level_info  " + GameData.LevelId, 0.1f);
			return;
		}

		TimersManager.RemoveAll();
		LoaderContext.SwitchScene("menu");
	}

	void OnAdsRewarded ()
	{
		_btnX2.Visible = false;
		if (_x2Place == null) return;
		// Granting the same reward a second time makes the total twice the original count.
		DataStorage.Player.GainReward(_x2Place, "match3_x2");
		Saver.DoSave();
		if (_isGame)
		{
			new AE_GainMatch3X2(true, (ResId)_x2Place.Id).Send();
		}
		// Only the first pool item with a matching id is redrawn, showing double the count.
		for (int i = 0; i < _pool.Count; i++)
		{
			if (_pool[i].ResId == _x2Place.Id)
			{
				_pool[i].Setup(0, _storage.Storage, _x2Place.Id, _x2Place.Count * 2, 0);
				break;
			}
		}
		// Clearing the field keeps a repeated callback from granting the reward again.
		_x2Place = null;
	}

	void OnBuyAds ()
	{
		// Starts the cooldown for the next ad chest, then follows the same grant-and-open steps as
		// the paid chest.
		DataStorage.Player.ChestAdsTimer = Helper.TimeStamp + DataStorage.Contants.ChestAdsRestoreTime;
		_chestAnims.Play("chest_reward_down");
		GainRewards(_rewardAds, "chest");
		_btnAds.Visible = false;
		_chest3dAnims.Play("chest_open");
		if (_chestSkin == 0)
			AudioManager.Instance.PlaySound(_clipOpenChest);
		else
			AudioManager.Instance.PlayExternalSound("chest_blue_open", false, 0f, 1);
		StartCoroutine(ShowRewards(_rewardAds));
		new AE_BuyLootbox("video").Send();
	}

	public override void OnHide()
	{
		base.OnHide();

		AudioManager.Instance.StopSound("chest_green_open_idle");
		AudioManager.Instance.StopSound("chest_green_close_idle");
		AudioManager.Instance.StopSound("chest_blue_open_idle");
		AudioManager.Instance.StopSound("chest_blue_close_idle");
	}

	IEnumerator ShowRewards (DbResVal[] rewards)
	{
		AudioManager.Instance.StopSound("chest_green_close_idle");
		AudioManager.Instance.StopSound("chest_blue_close_idle");
		_listAnims.Play("screen_hide");
		// Waits for 90% of the chest drop clip, using the centered variant in a game, before the
		// first card appears.
		if (!_isGame)
			yield return new WaitForSeconds(_chestAnims["chest_reward_down"].length * 0.9f);
		else
			yield return new WaitForSeconds(_chestAnims["chest_reward_center_down"].length * 0.9f);

		if (_chestSkin == 0)
			AudioManager.Instance.PlayExternalSound("chest_green_open_idle", true, 0f, 1);
		else
			AudioManager.Instance.PlayExternalSound("chest_blue_open_idle", true, 0f, 1);

		for (int i = 0; i < rewards.Length; i++)
		{
			if (DataStorage.Resources[rewards[i].Id].Disable)
			{
				continue;
			}

			// Each enabled reward shows one card, which is hidden for a frame before Setup. The
			// loop then polls every 0.1 s until the next button clears _waitNext, and waits for
			// the fly-out clip before moving to the next card.
			_waitNext = true;
			_btnNext.Visible = true;
			_rewardCard.Visible = false;
			yield return new WaitForEndOfFrame();
			_rewardCard.Visible = true;
			_rewardCard.Setup(rewards[i], _storage.Storage);
			_cardAnims.Play("chest_rewards_show0_fromChest");
			_chest3dAnims.Play("chest_item");

			AudioManager.Instance.PlaySound(_sounds[0]);
			while (_waitNext)
			{
				yield return new WaitForSeconds(0.1f);
			}
			_cardAnims.Play("chest_rewards_show1_flyOut");
			yield return new WaitForSeconds(_cardAnims["chest_rewards_show1_flyOut"].length);
		}
		_chestAnims.Play("chest_reward_up_slow");
		ShowChestFinal(rewards);
		AudioManager.Instance.PlaySound(_clipFinal);
	}

	void GenReward (DbResVal[] rewards, DbDropTable table)
	{
		// Each slot gets its own GenerateReward call, so the array length sets how many rewards a
		// chest holds.
		for (int i = 0; i < rewards.Length; i++)
		{
			rewards[i] = table.GenerateReward();
		}
	}

	void GainRewards (DbResVal[] rewards, string source)
	{
		// Disabled resources are skipped. Among the granted rewards marked CanX2, one is picked
		// uniformly for the x2 button, so two eligible entries each have a one-in-two chance. A
		// single save follows all gains.
		var places = new List<int>();

		for (int i = 0; i < rewards.Length; i++)
		{
			if (DataStorage.Resources [rewards [i].Id].Disable)
			{
				continue;
			}

			DataStorage.Player.GainReward(rewards[i], source);
			if (rewards[i].CanX2)
			{
				places.Add(i);
			}
		}
		if (places.Count > 0)
		{
			var place = Random.Range(0, places.Count);
			_x2Place = rewards[places[place]];
			_itemX2.Setup(0, _storage.Storage, _x2Place.Id, _x2Place.Count);
		}
		else
		{
			_x2Place = null;
		}
		Saver.DoSave();
	}

	void ShowChestFinal (DbResVal[] rewards)
	{
		_chestName.gameObject.SetActive(false);
		_title.gameObject.SetActive(true);
		_txtContains.gameObject.SetActive(false);
		_rewardFinal.gameObject.SetActive(true);
		_listAnims.gameObject.SetActive(true);
		var isAds = ShowParam == 1;
		_btnBuyChest.Visible = false;
		_btnX2.Visible = _x2Place != null && (AdsManager.IsVadLoaded || InappManager.HaveCoffeeCup());
		_waitNext = false;
		_btnNext.Visible = true;
		// Match-3 and static shows list _rewardGame. Chest shows list their rolled contents and
		// then roll new ones for the next opening.
		if (_isMatch3 || ShowTag == "static")
		{
			ShowRewardList(_rewardGame);
		}
		else if (!isAds)
		{
			ShowRewardList(_rewardBuy);
			_rewardBuy = new DbResVal[3];
			GenReward(_rewardBuy, DataStorage.GetDropTable("buy_chest"));
		}
		else
		{
			ShowRewardList(_rewardAds);
			_rewardAds = new DbResVal[3];
			GenReward(_rewardAds, DataStorage.GetDropTable("free_chest"));
		}
	}
}
