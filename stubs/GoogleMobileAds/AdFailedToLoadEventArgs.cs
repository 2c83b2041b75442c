// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdFailedToLoadEventArgs: why an ad did not load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
