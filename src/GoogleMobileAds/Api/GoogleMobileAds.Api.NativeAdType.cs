namespace GoogleMobileAds.Api
{
    
    
    /// <summary>
    /// The NativeAdType enum.
    /// </summary>
    public enum NativeAdType
    {
        
        /// <summary>
        /// The custom template ad.
        /// </summary>
        CustomTemplate,
    }
}
