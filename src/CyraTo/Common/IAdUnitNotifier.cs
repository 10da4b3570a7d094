/*
 * Declares eight ad lifecycle events carrying EventParamsAd, each matched by an On method that
 * takes the network and ad unit index as plain ints rather than the enums. OnAdRewarded also
 * carries a key and a value string, and OnBannerHeight has no matching event.
 */
using System;

namespace CyraTo.Common
{
    public interface IAdUnitNotifier
    {
        event EventHandler<EventParamsAd> AdLoaded;
        event EventHandler<EventParamsAd> AdFailedToLoad;
        event EventHandler<EventParamsAd> AdShowing;
        event EventHandler<EventParamsAd> AdShowError;
        event EventHandler<EventParamsAd> AdClosed;
        event EventHandler<EventParamsAd> AdLeavingApp;

        event EventHandler<EventParamsAd> AdStarted;
        event EventHandler<EventParamsAd> AdRewarded;

        void OnAdLoaded(int _network, int _adUnitIndex);
        void OnAdFailedToLoad(int _network, int _adUnitIndex);
        void OnAdShowing(int _network, int _adUnitIndex);
        void OnAdShowError(int _network, int _adUnitIndex);
        void OnAdClosed(int _network, int _adUnitIndex);

        void OnAdLeavingApp(int _network, int _adUnitIndex);
        void OnAdStarted(int _network, int _adUnitIndex);
        void OnAdRewarded(int _network, int _adUnitIndex, string _keyAdmob, string _valueAdmob);

        void OnBannerHeight(int _height);
    }
}
