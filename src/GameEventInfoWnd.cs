/*
 * Shows one game event: its title, description, icon and a countdown to its end. OnShow looks the
 * event up by the screen's show parameter. Update ticks the timer down each frame. Once the end
 * time passes, Update sends the window back and stops. The buy button opens the shop screen that
 * matches the event's item type.
 */
using UnityEngine.UI;

class GameEventInfoWnd : GuiScreen
{
	Text _title;
	Text _desc;
	Image _icon;
	TimerText _timer;

	/// <summary>
	/// Event being shown. Update does nothing while it is null.
	/// </summary>
	DbEvent _event;

	protected override void OnLoad()
	{
		base.OnLoad();

		_title = GetChild<Text>("txt_caption");
		_desc = GetChild<Text>("txt_task");
		_icon = GetChild<Image>("icon");
		_timer = GetChild<TimerText>("txt_timer");
	}

	protected override void OnShow()
	{
		base.OnShow();
		_event = GameEventsManager.Instance.GetEvent(ShowParam);

		_title.text = _event.Title.Get();
		_desc.text = _event.Desc.Get();
		_icon.sprite = _event.Icon;
		// The timer starts from the seconds left, end time minus the current timestamp.
		_timer.Setup(_event.EndTime - Helper.TimeStamp);
	}

	void Update()
	{
		if (_event == null)
			return;

		if (_event.EndTime < Helper.TimeStamp)
		{
			// Once the event has ended, go back, zero the timer and clear _event, so the move back
			// is requested only once.
			DelayedMoveBack();
			_timer.Value = 0;
			_event = null;
		}
		else
			_timer.ValueLong = _event.EndTime - Helper.TimeStamp;
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_buy")
		{
			// Item types not listed here leave the buy button without effect.
			switch (_event.Item)
			{
				case Things.PersParts:
				case Things.FireDragonPart:
				case Things.SnowflakePart:
				case Things.ChroomPart:
					SwitchScreen("shop");
					break;

				case Things.Crystals:
					SwitchScreen("bank");
					break;

				case Things.ManaPotions:
					SwitchScreen("shop_mana");
					break;

				case Things.Hearts:
					SwitchScreen("buy_heart");
					break;

				case Things.Skins:
					SwitchScreen("choice_helper");
					break;
			}
		}
		else
			base.OnBtnClick(btn, action);
	}
}
