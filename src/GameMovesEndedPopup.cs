/*
 * Offers extra moves for crystals when a level runs out of moves. One task row from the layout is
 * cloned to fill three rows, and OnShow fills each row from the game field. Declining closes this
 * screen and opens the lose node.
 */
using UnityEngine.UI;

internal class GameMovesEndedPopup : GuiScreen
{
	private Text _price;

	private readonly TaskItem[] _tasks = new TaskItem[3];

    protected override void OnLoad()
	{
		base.OnLoad();
		_tasks[0] = GetChild<TaskItem>("item");
		for (var i = 1; i < _tasks.Length; i++)
		{
			// Rows 1 and 2 are copies of row 0, so the layout holds only one item.
			_tasks[i] = _tasks[0].Clone<TaskItem>(null);
		}

		_price = GetChild<Text>("txt_crystal_price");
	}

	protected override void OnShow()
	{
		base.OnShow();
		for (var i = 0; i < _tasks.Length; i++)
		{
			_tasks[i].Setup(i, GameWnd.Field);
		}

		_price.text = DataStorage.Contants.MoreMovesPrice.ToString();
		DataStorage.Player.CurPersMana = GameData.Mana;
		Saver.DoSave();
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_yes")
		{
			// PayRes reports success. Only a successful payment adds MoreMovesCount moves;
			// otherwise the bank opened from the game is shown.
			if (DataStorage.Player.PayRes(DbResVal.CrystalsId, DataStorage.Contants.MoreMovesPrice, "match3"))
			{
				GameData.Level.Moves += DataStorage.Contants.MoreMovesCount;
				GameData.Statistic.moves_added++;
				// Resets the field's touch state with -1, -1 before play resumes.
				GameWnd.Field.SetValidTouch(-1, -1);
				DelayedMoveBack();
				Saver.DoSave();
				if (GameContext.Pers != null)
				{
					GameContext.Pers.PlayIdle();
				}
			}
			else
			{
				SwitchScreen("bank_game");
			}
		}
		else if (btn == "btn_no")
		{
			// Moves back first so the lose node opens in place of this popup rather than on top of
			// it.
			Manager.MoveScreenBack(string.Empty);
			SwitchScreen("node_lose");
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
