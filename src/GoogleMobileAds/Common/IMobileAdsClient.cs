namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// Volume is a fraction, so half volume is 0.5, not 50. Muting is set apart from volume,
    /// through its own call.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initializes the Google Mobile Ads SDK with the given app ID.
        /// </summary>
        /// <param name="appId">The app ID.</param>
        void Initialize(string appId);

        /// <summary>
        /// Sets the app's volume level from 0.0 to 1.0.
        /// <param name="volume">The app volume level from 0.0 to 1.0</param>
        /// </summary>
        void SetApplicationVolume(float volume);

        /// <summary>
        /// Mutes the app's volume.
        /// <param name="muted">Whether or not the app should mute the volume.</param>
        /// </summary>
        void SetApplicationMuted(bool muted);

        /// <summary>
        /// Sets whether pausing the sound should occur when an ad is opened or in the background.
        /// </summary>
        /// <param name="pause">Whether or not the app should pause when an ad is opened or in the background.</param>
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
