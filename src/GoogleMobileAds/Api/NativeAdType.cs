namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// CustomTemplate is the only member, value 0, so it is also the default.
    /// </summary>
    public enum NativeAdType
    {
        /// Custom native template ad
        CustomTemplate
    }
}
