// Stand-ins for types of the ads SDKs that the scripts name and never call a member of.
namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class CustomNativeTemplateAd { }
}

namespace CyraTo.Common
{
    public class EventParamsAd : System.EventArgs { }
}
