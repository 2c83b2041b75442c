// Stand-in for the YPlugins ads wrapper's YPlugins.Core.NotifierInterstitial: the listener YSDK tells about interstitial ad events.
using System;
using UnityEngine;

namespace YPlugins.Core
{
    public class NotifierInterstitial
    {
        /// <summary>Called by YSDK with the name of each interstitial event; by default it logs it. A test may replace it.</summary>
        public Action<string> mc_notifier;

        public NotifierInterstitial()
        {
            mc_notifier = OnEvent;
        }

        private static void OnEvent(string adEvent)
        {
            Debug.Log("YSDK interstitial: " + adEvent);
        }
    }
}
