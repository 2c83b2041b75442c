/*
 * Presents a personage reward. A ShowParam of 0 means the personage comes from the current level's
 * reward chest. For other ids, any button closes the window and queues a story tutorial for
 * personage 2 or 3 if that tutorial is not yet complete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class PersRewardWnd : GuiScreen
{
	private Image _icon;

	private DbPers _pers;

	private bool _isDefault;

    protected override void OnLoad()
	{
		base.OnLoad();
		_icon = GetChild<Image>("frame");
	}

	protected override void OnShow()
	{
		base.OnShow();
		// _isDefault must be captured before ShowParam is overwritten with the chest's personage
		// id.
		_isDefault = ShowParam == 0;
		if (ShowParam == 0)
		{
			_isDefault = true;
			var dbDropTable = DataStorage.DropTables[GameData.Level.RewardChest];
			ShowParam = dbDropTable.Pers;
		}

		_pers = DataStorage.Personages[ShowParam];
		_icon.sprite = ResStorage.GetSprite(_pers.Icon);
	}

    protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (!_isDefault)
		{
			DelayedMoveBack();
			if (_pers.Id == 2 && !Tutorial.IsDopTutorComplete(DopTutors.Story12))
			{
			    Tutorial.Instance.AddDopTutor(DopTutors.Story12);
			}
			else if (_pers.Id == 3 && !Tutorial.IsDopTutorComplete(DopTutors.Story26))
			{
				Tutorial.Instance.AddDopTutor(DopTutors.Story26);
			}
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
