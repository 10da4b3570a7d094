/*
 * Declares a loader that takes an AdRequest and reports failure or a loaded custom native ad
 * through events.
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
