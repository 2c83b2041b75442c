/*
 * Gates interstitials behind a static flag: AdsHide(true) turns ads off for good and hides the
 * banner.
 */
using UnityEngine;

public class YSupport : MonoBehaviour
{
	public static bool m_isAds = true;
	public static void InterstitialShow()
	{
		if (YSupport.m_isAds)
		{
			YManager.InterstitialShow();
		}
	}

	public static void AdsHide(bool _isOpen)
	{
		if (_isOpen)
		{
			YSupport.m_isAds = false;
			YManager.BannerHide();
		}
	}
}
