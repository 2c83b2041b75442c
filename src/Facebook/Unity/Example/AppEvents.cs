/*
 * Draws one button that logs an achievement-unlocked Facebook app event with a single description
 * parameter, then tells the user where analytics results for this app id can be viewed.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                string LogEvent = AppEventName.AchievementUnlocked;
                // A null value logs the event without a numeric amount.
                float? validvalue = null;
                var parameters = new Dictionary<string, object>()
                {
                    { "fb_description", "Clicked 'Log AppEvent' button" }
                };
                FB.LogAppEvent(
                    LogEvent,
                    validvalue,
                    parameters);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
