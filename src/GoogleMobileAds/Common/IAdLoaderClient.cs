using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // The client interface for receiving Unity Ads requests.
    public interface IAdLoaderClient
    {
        // Called when an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a native ad request is made using a custom native template ID.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Results arrive only through the two events, so handlers must be attached before the load
        /// finishes.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
