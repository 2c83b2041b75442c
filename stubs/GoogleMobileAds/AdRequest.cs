// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdRequest: an ad request, built with AdRequest.Builder; nothing ever loads from it.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
