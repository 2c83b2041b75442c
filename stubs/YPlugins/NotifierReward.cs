// Stand-in for the YPlugins ads wrapper's YPlugins.Core.NotifierReward: the listener YSDK tells about reward ad events.
using System;
using UnityEngine;

namespace YPlugins.Core
{
    public class NotifierReward
    {
        /// <summary>Called by YSDK with the name of each reward event; by default it logs it. A test may replace it.</summary>
        public Action<string> mc_notifier;

        public NotifierReward()
        {
            mc_notifier = OnEvent;
        }

        private static void OnEvent(string adEvent)
        {
            Debug.Log("YSDK reward: " + adEvent);
        }
    }
}
