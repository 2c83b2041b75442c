namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    ///   Gender options for targeting user demographics.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        ///   Unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        ///   Male gender.
        /// </summary>
        Male,

        /// <summary>
        ///   Female gender.
        /// </summary>
        Female
    }
}
