using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // ICustomNativeTemplate is an interface for native ads that use a custom
    // template as assets.
    public interface ICustomNativeTemplateClient
    {
        // TemplateID returns the Unity Ad Placement ID corresponding to a CustomNativeTemplateAd object.
        string GetTemplateId();

        // GetImageByteArray returns the byte array corresponding to the asset with assetName
        // provided the asset is of type Image. If the asset is not found or the
        // asset is of a different type, returns null.
        byte[] GetImageByteArray(string key);

        // GetAvailableAssetNames returns the available asset names in the ad.
        List<string> GetAvailableAssetNames();

        // GetText returns the string corresponding to the asset with key
        // provided the asset is of type string. If the asset is not found or the
        // asset is of a different type, returns null.
        string GetText(string key);

        // PerformClick simulates click on an asset with assetName when user clicks the ad.
        void PerformClick(string assetName);

        // RecordImpression conveys when the ad is considered to be viewable.
        // On Unity we cannot determine when an object is added to a scene,
        // as a result this method is public and should be called manually
        // when the GameObject is added to the scene.
        // https://docs.unity3d.com/Manual/ExecutionOrder.html
        void RecordImpression();
    }
}
