namespace GoogleMobileAds.Api
{
  // Describes the formats for native ads.
  public enum NativeAdType
  {
    /// <summary>
    /// Implicit value 0.
    /// </summary>
    CustomTemplate,
  }
}
