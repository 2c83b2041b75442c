// Stand-in for Simple Android Notifications' Enums: the notification enums, reached as Enums.NotificationIcon.
namespace Assets.SimpleAndroidNotifications
{
    public static class Enums
    {
        /// <summary>The built-in small icons the game uses.</summary>
        public enum NotificationIcon
        {
            Diamond
        }
    }
}
