namespace GoogleMobileAds.Common
{
  using System.Collections.Generic;

  /// <summary>
  /// The assets of one loaded custom template ad, read by asset name.
  /// </summary>
  public interface ICustomNativeTemplateClient
  {
    /// <summary>
    /// Gets the id of the loaded template.
    /// </summary>
    string GetTemplateId();

    /// <summary>
    /// Gets the byte array associated with the key if the key is an image asset. Otherwise returns null.
    /// </summary>
    byte[] GetImageByteArray(string key);

    /// <summary>
    /// Gets the available asset names of the ad.
    /// </summary>
    List<string> GetAvailableAssetNames();

    /// <summary>
    /// Gets the text associated with this key if available.
    /// </summary>
    string GetText(string key);

    /// <summary>
    /// Performs the click action associated with this assetName as if the user clicked on the
    /// view corresponding to this assetName.
    /// </summary>
    void PerformClick(string assetName);

    /// <summary>
    /// Records an impression for the ad.
    /// </summary>
    void RecordImpression();
  }
}
