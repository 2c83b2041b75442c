/*
 * Shown when a level is lost. OnShow writes the game's mana back to the player, saves and reports
 * the failure. The restart button charges a heart unless the infinite-hearts timer is still
 * running, and it sends the empty-hearts screen when none remain.
 */
using UnityEngine.UI;

internal class GameLosePopup : GuiScreen
{
	private Text _level;

    protected override void OnLoad()
	{
		base.OnLoad();
		_level = GetChild<Text>("txt_level");
	}

	protected override void OnShow()
	{
		base.OnShow();
		_level.text = Lang.Get("txt_level", GameData.LevelId);
		DataStorage.Player.CurPersMana = GameData.Mana;
		Saver.DoSave();
		AnalyticsManager.SendLevelFail();
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_restart")
		{
			// A heart is charged only once the infinite-hearts timer has reached the current
			// timestamp.
			if (DataStorage.Player.InfHeartTimer <= (long)Helper.TimeStamp)
			{
				DataStorage.Player.CheckHeartsRestore();
				if (DataStorage.Player.Hearts == 0)
				{
					// The "lost" tag makes NullHearts restart the level by itself once a heart
					// becomes available.
					SwitchScreen("null_hearts lost");
					return;
				}

				DataStorage.Player.PayHeart();
			}

			GameData.Statistic.Send(false);
			GameData.IncTryCount();
			GameData.Restart();
			LoaderContext.SwitchScene("game");
		}
		else if (btn == "btn_close")
		{
			// Timers are cleared before leaving the scene, the same way the other exits to the
			// menu do it.
			TimersManager.RemoveAll();
			LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
