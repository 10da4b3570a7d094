namespace GoogleMobileAds.Api
{
  // Specifies the gender for use in AdRequest.
  public enum Gender
  {
    /// <summary>
    /// Implicit values from Unknown = 0. Reordering changes them.
    /// </summary>
    Unknown,
    Male,
    Female
  }
}
