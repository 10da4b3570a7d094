using System;


namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed in when a custom native ad is loaded.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeEventArgs() : base()
        {
        }

        /// <summary>
        /// The loaded ad. It is null until the code raising the event assigns it.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
