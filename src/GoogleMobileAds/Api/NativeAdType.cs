namespace GoogleMobileAds.Api
{
    /// <summary>
    /// NativeAdType is an enumerated datatype that represents the possible native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// An ad that uses a custom template.
        /// </summary>
        CustomTemplate,
    }
}
