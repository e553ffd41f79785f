namespace GoogleMobileAds.Common
{
using System;
using GoogleMobileAds.Api;
    
    
    /// <summary>
    /// Ad loader backend; LoadAd results are reported through the two events.
    /// </summary>
    public interface IAdLoaderClient
    {
        
        event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
        
        event System.EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        
        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}
