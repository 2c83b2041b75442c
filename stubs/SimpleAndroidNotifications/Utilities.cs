// Stand-in for Simple Android Notifications' Utilities: time helpers.
using System;

namespace Assets.SimpleAndroidNotifications
{
    public static class Utilities
    {
        /// <summary>Seconds from 1970-01-01 00:00 UTC to the given time (a local or unspecified time is taken as local).</summary>
        public static double TotalSeconds(DateTime dateTime)
        {
            return (dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
        }
    }
}
