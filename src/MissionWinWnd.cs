/*
 * Victory window for a finished level. OnShow compares this run's stars with the stored best and
 * grants crystals and the chest's personage. It updates best score and stars, returns a heart and
 * saves. It then replaces _resultStars with the number of new chests, which ShowReward uses to
 * generate that many rewards after the open animation. _rewardTaked blocks restart and background
 * close until the chests are opened or there were none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

internal class MissionWinWnd : GuiScreen
{
	private readonly WinFlyStarItem[] _stars = new WinFlyStarItem[3];

	private readonly RewardItem[] _rewards = new RewardItem[3];

	[SerializeField]
	private Animation _chestAnims;

	private Text _caption;

	private RewardItem _chest;

	private RewardItem _crystals;

	private Button _btnNext;

	private Button _btnOpen;

	private Button _btnRestart;

	private Text _score;

	private Text _bestScore;

	private Text _rewardTitle;

	private Text _missReward;

	private int _resultStars;

	private bool _isCurrent;

	private bool _rewardTaked;

	private AudioSource _chestOpen;

    protected override void OnLoad()
	{
		base.OnLoad();
		_caption = GetChild<Text>("txt_level");
		for (var i = 0; i < _stars.Length; i++)
		{
			_stars[i] = GetChild<WinFlyStarItem>("star" + i);
		}

		for (var j = 0; j < _rewards.Length; j++)
		{
			_rewards[j] = GetChild<RewardItem>("item" + j);
		}

		_crystals = GetChild<RewardItem>("crystal");
		_chest = GetChild<RewardItem>("chest");
		_score = GetChild<Text>("txt_score");
		_bestScore = GetChild<Text>("txt_best_score");
		_btnNext = GetChild<Button>("btn_next");
		_btnOpen = GetChild<Button>("btn_open");
		_btnRestart = GetChild<Button>("btn_restart");
		_chestOpen = GetChild<AudioSource>("loot_box");
		_rewardTitle = GetChild<Text>("txt_reward");
		_missReward = GetChild<Text>("txt_miss_reward");
	}

    protected override void OnShow()
	{
		base.OnShow();
		for (var i = 0; i < _rewards.Length; i++)
		{
			_rewards[i].Visible = false;
		}

		_caption.text = Lang.Get("txt_level", GameData.LevelId);
		HideNodes();
		_resultStars = GameData.Stars();
		// Pads the results list so the index LevelId exists before it is read below.
		while (DataStorage.Player.Results.Count <= GameData.LevelId)
		{
			DataStorage.Player.Results.Add(new MissionResult());
		}

		_isCurrent = DataStorage.Player.IsCurrentMission(GameData.LevelId);
		var userInfo = FacebookData.GetUserInfo(DataStorage.Player.Vid);
		// Pushes the new progress to the social profile only when the stored value is lower.
		if (userInfo != null && userInfo.Progress < DataStorage.Player.Results.Count)
		{
			userInfo.Progress = DataStorage.Player.Results.Count;
			new SetUserCmd().DoIt();
		}

		var result = DataStorage.Player.Results[GameData.LevelId];
		var rndVal = DataStorage.DropTables[GameData.Level.RewardChest];
		// Crystals are granted once: on a three-star run while the stored best is not yet three.
		_crystals.Visible = _resultStars >= 3 && result.Stars != 3;
		for (var j = 0; j < _stars.Length; j++)
		{
			_stars[j].Setup(j < _resultStars);
		}

		// New chests equal the stars beyond the stored best. For example, best 1 and this run 3
		// give 2, and a run worse than the best gives 0. This must run before result.Stars is
		// raised further down.
		var num = 0;
		if (result.Stars < 1)
		{
			num = _resultStars;
		}
		else
		{
			num = _resultStars - result.Stars;
			if (num < 0)
			{
				num = 0;
			}
		}

		_chest.Setup(rndVal.Icon, num);
		if (_crystals.Visible)
		{
			var dbResource = DataStorage.Resources[DbResVal.CrystalsId];
			_crystals.Setup(dbResource.Icon, rndVal.Crystals);
			DataStorage.Player.GainReward(new DbResVal(DbResVal.CrystalsId, rndVal.Crystals), "level3Stars");
		}

		// With no new chests, the window goes straight to next and restart, with a message chosen
		// by the stored star count.
		if (num == 0)
		{
			_chest.Visible = false;
			_btnNext.gameObject.SetActive(true);
			_btnOpen.gameObject.SetActive(false);
			_btnRestart.gameObject.SetActive(true);
			_rewardTitle.gameObject.SetActive(false);
			_missReward.gameObject.SetActive(true);
			if (result.Stars >= 3)
			{
				_missReward.text = Lang.Get("message_mission_end");
			}
			else
			{
				_missReward.text =
					Lang.Get(result.Stars == 1 ? "replay_ability_reward2" : "replay_ability_reward");
			}

			_rewardTaked = true;
		}
		else
		{
			_chest.Visible = true;
			_btnNext.gameObject.SetActive(false);
			_btnOpen.gameObject.SetActive(true);
			_btnRestart.gameObject.SetActive(false);
			_rewardTitle.gameObject.SetActive(true);
			_missReward.gameObject.SetActive(false);
			_rewardTaked = false;
		}

		var pers = DataStorage.DropTables[GameData.Level.RewardChest].Pers;
		if (pers > 0 && !DataStorage.Player.HavePers(pers))
		{
			DataStorage.Player.AddPers(pers);
		}

		_score.text = Lang.Get("txt_score", GameData.Scores);
		if (result.BestScores < GameData.Scores)
		{
			result.BestScores = GameData.Scores;
		}

		if (result.Stars < _resultStars)
		{
			result.Stars = _resultStars;
		}

		_bestScore.text = Lang.Get("txt_best_score", result.BestScores);
		DataStorage.Player.CurPersMana = GameData.Mana;
		if (DataStorage.Player.Hearts < DataStorage.Contants.StartupHearts)
		{
			DataStorage.Player.Hearts++;
			if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
			{
				DataStorage.Player.HeartRestoreTimer = 0L;
			}
		}

		Saver.DoSave();
		// From here on, _resultStars holds the chest count read by ShowReward, not the star count.
		_resultStars = num;
		// Levels are grouped 30 per book page. For example, level 31 is page 1, so winning the
		// current mission there flags the next page to open when the page differs.
		if (_isCurrent && DataStorage.Player.LastBookPage != GameData.LevelId / 30)
		{
			MenuContext.OpenNextPage = true;
		}
	}

	private IEnumerator ShowReward()
	{
		_chestAnims.Play("reward_show_win");
		_chestOpen.Play();
		// Waits for the full chest animation before swapping the buttons and revealing rewards.
		yield return new WaitForSeconds(_chestAnims["reward_show_win"].length);
		_btnNext.gameObject.SetActive(true);
		_btnOpen.gameObject.SetActive(false);
		_btnRestart.gameObject.SetActive(true);
		var chest = DataStorage.DropTables[GameData.Level.RewardChest];
		for (var i = 0; i < _rewards.Length; i++)
		{
			if (i < _resultStars)
			{
				// Each opened chest rolls its own reward from the drop table.
				var dbResVal = chest.GenerateReward("levelChest");
				_rewards[i].Setup(DataStorage.Resources[dbResVal.Id].Icon, dbResVal.Count);
				// Rewards appear one by one at 0.1 s, 0.4 s and 0.7 s. The line after this hides
				// each item until its tween reveals it and hides the chest.
				new TweenWait(0.1f + i * 0.3f, delegate(GameObject x)
				{
					_chest.Visible = false;
					x.SetActive(true);
				}, _rewards[i].gameObject).DoAlive();
			}

			_rewards[i].Visible = false;
		}

		_rewardTaked = true;
	}

    protected override void OnBtnClick(string btn, ClickAction action)
	{
		// While the open button is still active, close and background close open the chest instead
		// of leaving.
		if ((btn == "btn_close" || (btn == "bkg_close")) && _btnOpen.gameObject.activeSelf || btn == "btn_open")
		{
			_btnOpen.gameObject.SetActive(false);
			StartCoroutine(ShowReward());
		}
		else if (btn == "btn_next")
		{
			// The rating screen interrupts the next button only on the current mission, for a
			// player who has not rated, outside challenges, at level ids 17, 34 and 45.
			if (_isCurrent && !DataStorage.Player.Rated && !GameData.Level.IsChallenge &&
			    (GameData.LevelId == 17 || GameData.LevelId == 34 || GameData.LevelId == 45))
			{
				Manager.SwitchScreen("rate");
			}
			else
			{
				TimersManager.RemoveAll();
				LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
			}
		}
		else if (btn == "btn_close" || (btn == "bkg_close" && _rewardTaked))
		{
			TimersManager.RemoveAll();
			LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
		}
		else if (btn == "btn_restart" && _rewardTaked)
		{
			if (DataStorage.Player.InfHeartTimer <= (long) Helper.TimeStamp)
			{
				DataStorage.Player.CheckHeartsRestore();
				if (DataStorage.Player.Hearts == 0)
				{
					SwitchScreen("null_hearts");
					return;
				}

				DataStorage.Player.PayHeart();
			}

			GameData.IncTryCount();
			GameData.Restart();
			LoaderContext.SwitchScene("game");
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
