// Stand-in for the YPlugins ads wrapper's YPlugins.Core.NotifierBanner: the listener YSDK tells about banner ad events.
using System;
using UnityEngine;

namespace YPlugins.Core
{
    public class NotifierBanner
    {
        /// <summary>Called by YSDK with the name of each banner event; by default it logs it. A test may replace it.</summary>
        public Action<string> mc_notifier;

        public NotifierBanner()
        {
            mc_notifier = OnEvent;
        }

        private static void OnEvent(string adEvent)
        {
            Debug.Log("YSDK banner: " + adEvent);
        }
    }
}
