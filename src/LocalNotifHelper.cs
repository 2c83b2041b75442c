/*
 * Schedules local notifications. Send cancels all pending ones, then books a lives-restored
 * reminder, a daily reward reminder for 10:00 tomorrow and three come-back reminders, and
 * reschedules itself every 55 seconds. SendNotif picks localized text by type and books it only
 * for a positive delay while notifications are enabled in the options.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using UnityEngine;

internal static class LocalNotifHelper
{
	public static void Clear()
	{
		NotificationManager.Cancel(1);
		NotificationManager.Cancel(2);
		NotificationManager.Cancel(3);
		NotificationManager.Cancel(4);
		NotificationManager.CancelAll();
	}

	private static void SendNotif(LocalNotifType type, int timeSpan)
	{
		string text;
		if (type == LocalNotifType.Hearts)
		{
			// The integer Random.Range excludes its upper bound, so this picks suffix 0 or 1.
			text = Lang.Get("push_lives restored_" + UnityEngine.Random.Range(0, 2));
		}
		else if (type == LocalNotifType.Events)
		{
			text = Lang.Get("pushmsg_new_event");
		}
		else if (type == LocalNotifType.Day)
		{
			text = Lang.Get("push_daily_reward_" + UnityEngine.Random.Range(0, 1));
		}
		else if (type == LocalNotifType.Other)
		{
			text = Lang.Get("push_back_to_play_" + UnityEngine.Random.Range(0, 2));
		}
		else
		{
			text = "????";
		}
		if (timeSpan > 0 && DataStorage.Options.NotifsOn)
		{
			// The notification id is the enum value, which AE_PushNotifications maps back to a
			// type name.
			NotificationManager.Send((int)type, TimeSpan.FromSeconds((double)timeSpan), Application.productName, text, Color.white, Enums.NotificationIcon.Diamond, false);
		}
	}

	public static void Send()
	{
		if (Application.isEditor || DataStorage.Player == null)
		{
			return;
		}
		LocalNotifHelper.Clear();

		int heartsDelay = -1;

		// Only when a restore timer is still running and the player has fewer hearts than the
		// startup count.
		if (DataStorage.Player.HeartRestoreTimer > (long)Helper.TimeStamp && DataStorage.Contants.StartupHearts > DataStorage.Player.Hearts)
		{
			// Seconds until hearts are full: the current timer's remainder plus one restore period
			// for each further missing heart. Example: 5 startup hearts, 2 held, 120 s left and an
			// 1800 s period give 120 + 1800 × 2 = 3720.
			long heartsSeconds = DataStorage.Player.HeartRestoreTimer - Helper.TimeStamp + DataStorage.Contants.HeartRestoreTime * (DataStorage.Contants.StartupHearts - DataStorage.Player.Hearts - 1);
			if (heartsSeconds > 60L)
			{
				DateTime heartsTime = DateTime.Now.AddSeconds((double)heartsSeconds);
				// Sent only if it is more than a minute away and falls between 10:00 and 19:59
				// local time.
				if (heartsTime.Hour < 20 && heartsTime.Hour >= 10)
				{
					heartsDelay = (int)heartsSeconds;
					LocalNotifHelper.SendNotif(LocalNotifType.Hearts, heartsDelay);
				}
			}
		}

		int dayDelay = -1;
		DateTime dayTime = DateTime.Now.AddDays(1.0);
		// Builds tomorrow at 10:00. The hour is set to 10, then the seconds and the minutes are
		// rounded up, which can carry into the next hour, so the hour is set again. Example:
		// 14:37:25 becomes 10:37:25, then 10:38:00, then 11:00:00, then 10:00:00.
		if (dayTime.Hour != 10)
		{
			dayTime = dayTime.AddHours((double)(10 - dayTime.Hour));
		}
		if (dayTime.Second != 0)
		{
			dayTime = dayTime.AddSeconds((double)(60 - dayTime.Second));
		}
		if (dayTime.Minute != 0)
		{
			dayTime = dayTime.AddMinutes((double)(60 - dayTime.Minute));
		}
		if (dayTime.Hour != 10)
		{
			dayTime = dayTime.AddHours((double)(10 - dayTime.Hour));
		}
		dayDelay = (int)(Utilities.TotalSeconds(dayTime) - Utilities.TotalSeconds(DateTime.Now));
		// The daily reminder is skipped when it falls within an hour of the hearts reminder;
		// heartsDelay stays -1 when none was sent.
		if (Mathf.Abs(dayDelay - heartsDelay) > 3600)
		{
			LocalNotifHelper.SendNotif(LocalNotifType.Day, dayDelay);
		}

		// The same rounding as above, aimed at 16:00 tomorrow.
		DateTime now = DateTime.Now;
		now = now.AddDays(1.0);
		if (now.Hour != 16)
		{
			now = now.AddHours((double)(16 - now.Hour));
		}
		if (now.Second != 0)
		{
			now = now.AddSeconds((double)(60 - now.Second));
		}
		if (now.Minute != 0)
		{
			now = now.AddMinutes((double)(60 - now.Minute));
		}
		if (now.Hour != 16)
		{
			now = now.AddHours((double)(16 - now.Hour));
		}
        
        LocalNotifHelper.SendNotif(LocalNotifType.Other, (int)(Utilities.TotalSeconds(now) - Utilities.TotalSeconds(DateTime.Now)));
		// Counting from 16:00 tomorrow: 12:00 the day after, then 19:00 on that same day.
		now = now.AddDays(1.0);
		now = now.AddHours((double)(12 - now.Hour));
		LocalNotifHelper.SendNotif(LocalNotifType.Other, (int)(Utilities.TotalSeconds(now) - Utilities.TotalSeconds(DateTime.Now)));
		now = now.AddHours((double)(19 - now.Hour));
		LocalNotifHelper.SendNotif(LocalNotifType.Other, (int)(Utilities.TotalSeconds(now) - Utilities.TotalSeconds(DateTime.Now)));

		// Reruns the whole schedule every 55 seconds, so the delays follow the current time and
		// state.
		new TweenWait(55f, Send).DoAlive();
	}
}
