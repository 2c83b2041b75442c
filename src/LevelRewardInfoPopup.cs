/*
 * Previews the reward chests still to be won on a level, based on the best star count stored for
 * it. Slots 0 to 2 use the drop table's chest icon and slot 3 shows its crystals, each slot hiding
 * once its star has been earned.
 */
using UnityEngine.UI;

internal class LevelRewardInfoPopup : GuiScreen
{
	private readonly InfoRewardItem[] _rewards = new InfoRewardItem[4];

	private Text _rewarded;

    protected override void OnLoad()
	{
		base.OnLoad();
		for (var i = 0; i < _rewards.Length; i++)
		{
			_rewards[i] = GetChild<InfoRewardItem>("stars" + i);
		}

		_rewarded = GetChild<Text>("txt_mission_end");
	}

    protected override void OnShow()
	{
		base.OnShow();
		var result = DataStorage.Player.GetResult(GameData.LevelId);
		var dbDropTable = DataStorage.DropTables[GameData.Level.RewardChest];
		_rewards[3].Setup(dbDropTable.Crystals);
		for (var i = 0; i < 3; i++)
		{
			_rewards[i].SetupIcon(dbDropTable.Icon);
		}

		// Slot k stays visible while fewer than k+1 stars are stored. The crystal slot 3 shows
		// until all three stars are earned.
		_rewards[0].Visible = result.Stars < 1;
		_rewards[1].Visible = result.Stars < 2;
		_rewards[2].Visible = result.Stars < 3;
		_rewards[3].Visible = result.Stars < 3;
		_rewarded.gameObject.SetActive(result.Stars == 3);
		// Visible slots are numbered from 1. For example, with 1 star stored, slot 0 is hidden and
		// slots 1 and 2 get 1 and 2. With 3 stars the else branch still runs, but every slot is
		// hidden.
		if (result.Stars < 1)
		{
			_rewards[0].Setup(1);
			_rewards[1].Setup(2);
			_rewards[2].Setup(3);
		}
		else if (result.Stars < 2)
		{
			_rewards[1].Setup(1);
			_rewards[2].Setup(2);
		}
		else
		{
			_rewards[2].Setup(1);
		}
	}
}
