namespace GoogleMobileAds.Api
{
  // Describes the position of a banner ad within a borderless screen.
  public enum AdPosition
  {
    /// <summary>
    /// Implicit values from Top = 0. Reordering changes them.
    /// </summary>
    Top,
    Bottom,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Center
  }
}
