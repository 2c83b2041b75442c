namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    ///   Represents the positions on screen where a BannerView can be placed.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        ///   Position the BannerView at the top of the screen.
        /// </summary>
        Top = 0,

        /// <summary>
        ///   Position the BannerView at the bottom of the screen.
        /// </summary>
        Bottom = 1,

        /// <summary>
        ///   Position the BannerView at the upper left corner of the screen.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        ///   Position the BannerView at the upper right corner of the screen.
        /// </summary>
        TopRight = 3,

        /// <summary>
        ///   Position the BannerView at the bottom left corner of the screen.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        ///   Position the BannerView at the bottom right corner of the screen.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        ///   Position the BannerView at the center of the screen.
        /// </summary>
        Center = 6
    }
}
