// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdRequest: an ad request; nothing ever loads from it.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }
    }
}
