using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // The client interface for receiving Unity Ads requests.
    public interface ICustomNativeTemplateClient
    {
        // Gets the template ID for the custom native ad.
        string GetTemplateId();

        // Gets a byte array asset that is mapped to the provided key.
        byte[] GetImageByteArray(string key);

        // Returns a List with the asset names of all available assets.
        List<string> GetAvailableAssetNames();

        // Returns a string value of the asset mapped to the specified key.
        string GetText(string key);

        // Performs a click action on the ad.
        void PerformClick(string assetName);

        // Records a custom native ad impression.
        void RecordImpression();
    }
}
