// Stand-in for the YPlugins ads wrapper's AdUnitData: the app's ad unit ids and links, all empty (no real ids).
namespace YPlugins.Common
{
    public class AdUnitData
    {
        public string GetAdmobBanner()
        {
            return string.Empty;
        }

        public string[] GetAdmobInterstitial()
        {
            return new string[0];
        }

        public string[] GetAdmobReward()
        {
            return new string[0];
        }

        public string GetAdmobNative()
        {
            return string.Empty;
        }

        public string GetFacebookBanner()
        {
            return string.Empty;
        }

        public string[] GetFacebookInterstitial()
        {
            return new string[0];
        }

        public string GetUnityAdsStore()
        {
            return string.Empty;
        }

        public string GetChartboostIdApp()
        {
            return string.Empty;
        }

        public string GetChartboostSignature()
        {
            return string.Empty;
        }

        public string GetUrlRate()
        {
            return string.Empty;
        }

        public string GetUrlSite()
        {
            return string.Empty;
        }

        public string GetUrlMoreGames()
        {
            return string.Empty;
        }
    }
}
