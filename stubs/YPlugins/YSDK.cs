// Stand-in for the YPlugins ads wrapper's YSDK: an ad service that initialises but never has an ad loaded.
using System;
using System.Reflection;
using UnityEngine;
using YPlugins.Common;

namespace YPlugins.Core
{
    public static class YSDK
    {
        private static Action<string> _bannerNotifier;
        private static Action<string> _interstitialNotifier;
        private static Action<string> _rewardNotifier;

        /// <summary>Always succeeds.</summary>
        public static bool Init(string accountId, bool isDebug)
        {
            return true;
        }

        /// <summary>The ad units read from nothing: every id and link is empty.</summary>
        public static AdUnitData GetAdUnitPlatform(GameObject owner)
        {
            return new AdUnitData();
        }

        /// <summary>No ad is ever requested from the network.</summary>
        public static void AddNetwork(AdUnitNetwork network, string appKey, string banner, string[] interstitial, string[] reward, string native)
        {
        }

        /// <summary>Each argument is a notifier's mc_notifier, or null for no notifier.</summary>
        public static void SetNotifiers(Action<string> banner, Action<string> interstitial, Action<string> reward)
        {
            _bannerNotifier = banner;
            _interstitialNotifier = interstitial;
            _rewardNotifier = reward;
        }

        public static void Start()
        {
        }

        public static void Stop()
        {
        }

        public static void OnApplicationPause(bool isPause)
        {
        }

        /// <summary>Takes the caller's gravity enum (YManager.BannerGravity); there is no banner to place.</summary>
        public static void BannerSetGravity(Enum gravity)
        {
        }

        public static void BannerSetBackground(bool isShow)
        {
        }

        /// <summary>Takes the colour as Extra.GetColorConversion gives it.</summary>
        public static void BannerSetBackgroundColor(string color)
        {
        }

        /// <summary>No banner is loaded: the banner notifier hears that it failed to load.</summary>
        public static void BannerShow()
        {
            Notify(_bannerNotifier, "OnBannerFailedToLoad");
        }

        public static void BannerHide()
        {
        }

        public static void InterstitialSetPeriod(int seconds)
        {
        }

        /// <summary>No interstitial is loaded: the interstitial notifier hears that it failed to show.</summary>
        public static void InterstitialShow()
        {
            Notify(_interstitialNotifier, "OnInterstitialFailedToShow");
        }

        /// <summary>
        /// No rewarded video is loaded, so the show ends at once "not rewarded": the reward notifier hears
        /// OnRewardFailed and methodCallback on parentObj's scripts is called, as Unity's SendMessage would,
        /// with { false, rewardKey, rewardValue }.
        /// </summary>
        public static void RewardShow(GameObject parentObj, string methodCallback, string rewardKey, string rewardValue)
        {
            Notify(_rewardNotifier, "OnRewardFailed");
            SendMessage(parentObj, methodCallback, new object[] { false, rewardKey, rewardValue });
        }

        public static void ToastShow(int showTime, string message)
        {
        }

        public static void PopupsShow(string callBackParams, string title, string message, string butYes)
        {
        }

        public static void PopupsShow(string callBackParams, string title, string message, string butYes, string butNo)
        {
        }

        public static void PopupsShow(string callBackParams, string title, string message, string butYes, string butNo, string butLater)
        {
        }

        public static void SupportCreate()
        {
        }

        public static void ShowAppTryExit()
        {
        }

        private static void Notify(Action<string> notifier, string adEvent)
        {
            if (notifier != null)
            {
                notifier(adEvent);
            }
        }

        private static void SendMessage(GameObject target, string methodName, object[] data)
        {
            if (target == null || string.IsNullOrEmpty(methodName) || !target.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (var script in target.GetComponents<MonoBehaviour>())
            {
                var method = FindMethod(script.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                try
                {
                    method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { data });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(flags))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    var parameters = method.GetParameters();
                    if (parameters.Length == 0 || (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(object[]))))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
