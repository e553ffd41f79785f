/*
 * Contract for an ad loader: LoadAd takes a request, and results arrive through the failure or
 * custom-template events.
 */
namespace GoogleMobileAds.Common
{
using System;
using GoogleMobileAds.Api;
    
    
    public interface IAdLoaderClient
    {
        
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        
        void LoadAd(AdRequest request);
    }
}
