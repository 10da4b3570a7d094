using System;


namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed in when a banner fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs() : base()
        {
        }

        /// <summary>
        /// Describes the load failure. It is null until the code raising the event assigns it.
        /// </summary>
        public string Message { get; set; }
    }
}
