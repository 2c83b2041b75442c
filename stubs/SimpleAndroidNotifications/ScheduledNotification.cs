// Stand-in only (no package counterpart): one notification NotificationManager has scheduled, as the device would hold it.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public sealed class ScheduledNotification
    {
        internal ScheduledNotification(int id, TimeSpan delay, string title, string message, Color smallIconColor, Enums.NotificationIcon smallIcon, bool silent)
        {
            Id = id;
            Delay = delay;
            Message = message;
        }

        public int Id { get; private set; }

        /// <summary>The delay it was sent with, counted from the Send call.</summary>
        public TimeSpan Delay { get; private set; }

        public string Message { get; private set; }
    }
}
