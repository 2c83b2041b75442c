// Stand-in for Simple Android Notifications' NotificationManager: keeps the scheduled notifications in a list instead of the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        private static readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();

        /// <summary>Stand-in: the notifications scheduled and not cancelled, in the order sent.</summary>
        public static IReadOnlyList<ScheduledNotification> Scheduled
        {
            get { return _scheduled; }
        }

        /// <summary>Adds the notification to Scheduled; earlier ones with the same id stay until cancelled.</summary>
        public static void Send(int id, TimeSpan delay, string title, string message, Color smallIconColor, Enums.NotificationIcon smallIcon, bool silent)
        {
            _scheduled.Add(new ScheduledNotification(id, delay, title, message, smallIconColor, smallIcon, silent));
        }

        /// <summary>Removes every scheduled notification with this id.</summary>
        public static void Cancel(int id)
        {
            _scheduled.RemoveAll(n => n.Id == id);
        }

        public static void CancelAll()
        {
            _scheduled.Clear();
        }
    }
}
