using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Wraps one loaded custom native ad. GetAvailableAssetNames lists the keys the text and image
    /// getters take.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Get the template ID.
        string GetTemplateId();

        // Get an image asset by key.
        byte[] GetImageByteArray(string key);

        // Get the names of all the available assets.
        List<string> GetAvailableAssetNames();

        // Get text asset by key.
        string GetText(string key);

        // Perform a user click action on asset of assetName.
        void PerformClick(string assetName);

        // Record the impression.    
        void RecordImpression();
    }
}
