/*
 * Pause popup for a running level. OnShow turns off field touches, and only the close and continue
 * buttons turn them back on. Sound and music toggles write straight into the options. Leaving or
 * restarting before the player has made a move costs nothing. After a move, both go through the
 * lost-heart screen.
 */
using UnityEngine.UI;

internal class GamePausePopup : GuiScreen
{
	private Text _level;

	private ExToggle _sound;

	private ExToggle _music;

	private bool _touch;

	private GameWnd _game;

    protected override void OnLoad()
	{
		base.OnLoad();
		_level = GetChild<Text>("txt_level");
		_sound = GetChild<ExToggle>("btn_sound");
		// Sound only stores the flag, while music also restarts playback so the change is heard at
		// once.
		_sound.OnChange += delegate(ExToggle x)
		{
			DataStorage.Options.Sound = x.IsOn;
		};
		_music = GetChild<ExToggle>("btn_music");
		_music.OnChange += delegate(ExToggle x)
		{
			DataStorage.Options.Music = x.IsOn;
			AudioManager.Instance.PlayMusic();
		};
	}

	protected override void OnShow()
	{
		base.OnShow();
		_level.text = Lang.Get("txt_level", GameData.LevelId);
		DataStorage.Player.CurPersMana = GameData.Mana;
		_sound.IsOn = DataStorage.Options.Sound;
		_music.IsOn = DataStorage.Options.Music;
		_game = Manager.GetScreen<GameWnd>();
		GameWnd.Field.DisableTouches();
	}

    protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn != "btn_restart")
		{
			if (btn == "btn_menu")
			{
				// With no move made, the level is left for free. One heart is returned while under
				// StartupHearts, and the try count is undone.
				if (!GameData.IsPlayerMoved)
				{
					if (DataStorage.Player.Hearts < DataStorage.Contants.StartupHearts)
					{
						DataStorage.Player.Hearts++;
						if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
						{
							// Clears the restore timer once hearts are full again.
							DataStorage.Player.HeartRestoreTimer = 0L;
						}

						Saver.DoSave();
					}

					GameData.DecTryCount();
					LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
				}
				else
				{
					SwitchScreen("lost_heart");
				}
			}
			else if (btn == "btn_close" || btn == "btn_continue")
			{
				// Re-enables what OnShow disabled before the base class handles the close.
				GameWnd.Field.EnableTouches();
				base.OnBtnClick(btn, action);
			}
			else
			{
				base.OnBtnClick(btn, action);
			}

			return;
		}

		// A restart after a move sends statistics and hands the heart charge to the lost-heart
		// screen with the "restart" tag. Without a move, the level reloads directly.
		if (GameData.IsPlayerMoved)
		{
			Visible = false;
			GameData.Statistic.Send(false);
			SwitchScreen("lost_heart restart");
		}
		else
		{
			GameData.Restart();
			LoaderContext.SwitchScene("game");
		}
	}
}
