/*
 * Sets up the YSDK ad and support SDK and exposes it to the game through static methods. Create
 * loads the _YManager prefab from Resources once, keeps it across scene loads and runs Init. Init
 * reads the inspector settings to register the chosen ad networks, notifiers, banner layout and
 * interstitial period, then starts the SDK. Most static methods forward straight to YSDK. The URL
 * helpers also need the instance and ad unit data that Create and Init set up.
 */
using UnityEngine;
using YPlugins.Core;
using YPlugins.Common;

public class YManager : MonoBehaviour
{
	#region Is NOT of the «Singleton» template!
	/// <summary>
	/// Set only by Create, and it is also what makes Create a one-time call.
	/// </summary>
	private static YManager	mc_this;
	/// <summary>
	/// Returns true only on the call that builds the manager; later calls do nothing and return
	/// false.
	/// </summary>
	public static bool		Create()
	{
		if (mc_this == null)
		{
			// Needs a prefab named _YManager in a Resources folder that carries this component.
			GameObject newObj = (GameObject)Instantiate(Resources.Load<GameObject>("_YManager"));
			newObj.name = "_YManager";
			DontDestroyOnLoad(newObj);
			YManager.mc_this = newObj.GetComponent<YManager>();
			YManager.mc_this.Init();
			return true;
		}
		return false;
	}
	#endregion
	public enum BannerGravity
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		/// <summary>
		/// With ApplyFromSite, Init skips BannerSetGravity and leaves the gravity unset.
		/// </summary>
		ApplyFromSite
	}
	[SerializeField]
	private string m_dradetecAdsAccountId;
	[SerializeField]
	private string m_facebookAppId;
	[Space(10f)]
	[SerializeField]
	private bool m_isAdmob;
	[SerializeField]
	private bool m_isFacebook;
	[SerializeField]
	private bool m_isUnityAds;
	[SerializeField]
	private bool m_isChartboost;
	[Space(10f)]
	[SerializeField]
	private bool m_bannerStartAwake;
	[SerializeField]
	private BannerGravity m_bannerGravity = BannerGravity.Bottom;
	[SerializeField]
	private bool m_bannerIsBackgraund;
	[SerializeField]
	private Color m_bannerBackgraungColor;
	[Space(10f)]
	[SerializeField]
	private int m_interstitialPeriodShow;
	[Space(10f)]
	[SerializeField]
	private bool m_isBannerCallback;
	[SerializeField]
	private bool m_isInterstitialCallback;
	[SerializeField]
	private bool m_isRewardCallback;
	[SerializeField]
	private bool m_isNativeCallback;
	/// <summary>
	/// Static so the static URL helpers can read it; it is assigned in Init only when YSDK.Init
	/// succeeds.
	/// </summary>
	private static AdUnitData m_adUnitData;
	private void Init()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;

		// If YSDK.Init fails, no networks are added and the SDK is not started, but SupportCreate
		// still runs.
		if (YSDK.Init(m_dradetecAdsAccountId, false))
		{
			m_adUnitData = YSDK.GetAdUnitPlatform(gameObject);
			if (this.m_isAdmob)
			{
				YSDK.AddNetwork(AdUnitNetwork.admob, null,
					m_adUnitData.GetAdmobBanner(),
					m_adUnitData.GetAdmobInterstitial(),
					m_adUnitData.GetAdmobReward(),
					m_adUnitData.GetAdmobNative());
			}
			if (this.m_isFacebook)
			{
				YSDK.AddNetwork(AdUnitNetwork.facebook, this.m_facebookAppId,
					m_adUnitData.GetFacebookBanner(),
					m_adUnitData.GetFacebookInterstitial(), null, null);
			}
			if (this.m_isUnityAds)
			{
				YSDK.AddNetwork(AdUnitNetwork.unity, m_adUnitData.GetUnityAdsStore(), null, null, null, null);
			}
			if (this.m_isChartboost)
			{
				// The Chartboost app id and signature go as one pipe-joined string, and the
				// interstitial and reward slots each get a single "Default" entry.
				YSDK.AddNetwork(AdUnitNetwork.chartboost, m_adUnitData.GetChartboostIdApp() + "|" + m_adUnitData.GetChartboostSignature(),
					null, new string[1] { "Default" }, new string[1] { "Default" }, null);
			}

			// Each notifier is created only when its callback flag is set, and null is passed
			// otherwise.
			YSDK.SetNotifiers((m_isBannerCallback) ? new YPlugins.Core.NotifierBanner().mc_notifier : null,
				(m_isInterstitialCallback) ? new YPlugins.Core.NotifierInterstitial().mc_notifier : null,
				(m_isRewardCallback) ? new YPlugins.Core.NotifierReward().mc_notifier : null);

			if (this.m_bannerGravity != BannerGravity.ApplyFromSite)
			{
				YManager.BannerSetGravity(this.m_bannerGravity);
			}

			YSDK.InterstitialSetPeriod(m_interstitialPeriodShow);

			YManager.BannerSetBackground(this.m_bannerIsBackgraund);
			if (this.m_bannerIsBackgraund)
			{
				YManager.BannerSetBackgroundColor(this.m_bannerBackgraungColor);
			}

			// Start runs after every network and setting is configured, and the banner can be
			// shown only after that.
			YSDK.Start();
			if (this.m_bannerStartAwake)
			{
				YManager.BannerShow();
			}
		}
		YSDK.SupportCreate();
	}

	/// <summary>
	/// Passes pause and resume on to the SDK.
	/// </summary>
	private void OnApplicationPause(bool _isPause)
	{
		YSDK.OnApplicationPause(_isPause);
	}

	//===============================================
	// API
	//===============================================
	//banner
	public static void BannerSetGravity(BannerGravity _gravity)
	{
		YSDK.BannerSetGravity(_gravity);
	}

	public static void BannerSetBackground(bool _isShow)
	{
		YSDK.BannerSetBackground(_isShow);
	}

	public static void BannerSetBackgroundColor(Color _color)
	{
		// The Unity Color goes through Extra.GetColorConversion before it reaches YSDK.
		YSDK.BannerSetBackgroundColor(Extra.GetColorConversion(_color));
	}

	public static void BannerShow()
	{
		YSDK.BannerShow();
	}

	public static void BannerHide()
	{
		YSDK.BannerHide();
	}
	//interstitial
	public static void InterstitialShow()
	{
		YSDK.InterstitialShow();
	}

	public static void InterstitialSetPeriod(int _interstitialPeriodShow)
	{
		YSDK.InterstitialSetPeriod(_interstitialPeriodShow);
	}
	//reward
	public static void RewardShow(GameObject _parentObj, string _methodCallback, string _rewardKey = "", string _rewardValue = "")
	{
		YSDK.RewardShow(_parentObj, _methodCallback, _rewardKey, _rewardValue);
	}

	//toast
	public static void ToastShow(int _showTime, string _message)
	{
		YSDK.ToastShow(_showTime, _message);
	}

	//popups
	public static void PopupsShow(string _callBackParams, string _title, string _mess, string _butYes)
	{
		YSDK.PopupsShow(_callBackParams, _title, _mess, _butYes);
	}

	public static void PopupsShow(string _callBackParams, string _title, string _mess, string _butYes, string _butNo)
	{
		YSDK.PopupsShow(_callBackParams, _title, _mess, _butYes, _butNo);
	}

	public static void PopupsShow(string _callBackParams, string _title, string _mess, string _butYes, string _butNo, string _butLaiter)
	{
		YSDK.PopupsShow(_callBackParams, _title, _mess, _butYes, _butNo, _butLaiter);
	}
	//static
	public static void RateApp()
	{
		// Does nothing before Create has run.
		if (mc_this != null)
		{
			Application.OpenURL(m_adUnitData.GetUrlRate());
		}
	}

	public static void OpenSite()
	{
		if (mc_this != null)
		{
			Application.OpenURL(m_adUnitData.GetUrlSite());
		}
	}

	public static void MoreGames()
	{
		if (mc_this != null)
		{
			Application.OpenURL(m_adUnitData.GetUrlMoreGames());
		}
	}
	//splash screen
	public static void AppTryExit()
	{
		YSDK.ShowAppTryExit();
	}

	/// <summary>
	/// Stops the SDK and sends a finish_game analytics event before quitting.
	/// </summary>
	public static void AppExit()
	{
		YSDK.Stop();
		new AnalyticEvent("finish_game").Send();
		Application.Quit();
	}
}
