namespace GoogleMobileAds.Common{
  using System;
  using System.Collections.Generic;
  using GoogleMobileAds.Api;
  
  /// <summary>
  /// LoadAd returns nothing, so success and failure arrive through these events. Attach handlers
  /// before calling it.
  /// </summary>
  public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        void LoadAd(AdRequest request);
    }
  /// <summary>
  /// The keys for GetText and GetImageByteArray are the asset names that GetAvailableAssetNames
  /// lists.
  /// </summary>
  public interface ICustomNativeTemplateClient{
    /// <summary>
        /// Returns the template ID of the ad.
        /// </summary>
        /// <returns>The template ID of the ad.</returns>
        string GetTemplateId();
        /// <summary>
        /// Returns the image as a byte array for the asset with the provided asset name key.
        /// </summary>
        /// <param name="key">The key for the image asset with the provided key. </param>
        /// <returns>The image as 'byte[]' for the asset with key.</returns>
        byte[] GetImageByteArray(string key);
        /// <summary>
        /// Gets a list of available asset names included in the ad.
        /// </summary>
        /// <returns>A list with available asset name keys.</returns>
        List<string> GetAvailableAssetNames();
        /// <summary>
        /// Returns the string value for the asset with the provided asset name key.
        /// </summary>
        /// <returns>The text asset as string for the asset with the provided key.</returns>
        /// <param name="key">Key.</param>
        string GetText(string key);
        /// <summary>
        /// Informs the underlying Google Mobile Ads SDK that the native ad has
        /// been clicked. This method can be used to mirror the click behavior of any Native ad asset
        /// view (UILabel, etc.) in the Unity hierarchy.
        /// </summary>
        /// <param name="assetName">Assetname.</param>
        void PerformClick(string assetName);
        /// <summary>
        /// This method should be called to inform the Google Mobile Ads SDK that the native ad
        /// has been rendered, and that the ad view is visible on screen.
        /// </summary>
        void RecordImpression();
  }
}
