// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.CustomNativeEventArgs: the event of a loaded custom native ad, which never happens here.
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
