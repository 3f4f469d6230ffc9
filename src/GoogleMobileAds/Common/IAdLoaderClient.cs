using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform loader: LoadAd's outcome arrives only through these two events, never as a return
    /// value.
    /// </summary>
    public interface IAdLoaderClient
    {
        // When the ad failed to load, AdLoader.OnAdFailedToLoad event is raised
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // When the custom native ad is ready to show, AdLoader.OnCustomNativeAdLoaded event is raised
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Load the native ad.
        void LoadAd(AdRequest request);
    }
}
