namespace GoogleMobileAds.Common
{
  // Interface for a Google Mobile Ads client (e.g. for DfPs AdLoader).
  public interface IMobileAdsClient
  {

    /// <summary>
    /// Invoke this method only once before creating and loading your ads. 
    /// For example, calling this in the Awake() method is an appropriate place to 
    /// ensure that it is called only once.
    /// <para/>
    /// The app ID is found in your AdMob account.
    /// For DFP, use the app ID assigned to you by the Google Mobile Ads support team.
    /// </summary>
    /// <param name="appId">The app ID.</param>
    void Initialize(string appId);

    /// <summary>
    /// Sets the app's audio volume.
    /// </summary>
    /// <param name="volume">Volume.</param>
    void SetApplicationVolume(float volume);

    /// <summary>
    /// Sets whether app volume is muted.
    /// </summary>
    /// <param name="muted">If set to <c>true</c> muted.</param>
    void SetApplicationMuted(bool muted);

    /// <summary>
    /// iOS only: Sets whether to pause the app when a full-screen ad is displayed. 
    /// <para/>
    /// This should be set to true if the app uses its own backing audio, and false if not. 
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    void SetiOSAppPauseOnBackground(bool pause);
  }
}
