// Stand-in for Unity Analytics' UnityEngine.Analytics.AnalyticsEvent: accepts each standard event and sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity's AnalyticsEvent methods return an AnalyticsResult; in this stub they return void, so
    /// callers cannot check the outcome.
    /// </summary>
    public static class AnalyticsEvent
    {
        public static void ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
        }

        public static void LevelStart(int levelIndex, IDictionary<string, object> eventData = null)
        {
        }

        public static void LevelComplete(int levelIndex, IDictionary<string, object> eventData = null)
        {
        }

        public static void LevelFail(int levelIndex, IDictionary<string, object> eventData = null)
        {
        }

        public static void ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
        }

        public static void ItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
        }
    }
}
