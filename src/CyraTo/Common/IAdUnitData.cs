/*
 * Declares getters an implementer supplies: string arrays for each AdMob format and two Facebook
 * formats, plus single strings for Unity Ads, Chartboost and a store identifier.
 */
namespace CyraTo.Common
{
    public interface IAdUnitData
    {
        string[] GetAdmobBanner();
        string[] GetAdmobInterstitial();
        string[] GetAdmobReward();
        string[] GetAdmobNative();

        string[] GetFacebookBanner();
        string[] GetFacebookInterstitial();

        string GetUnityAdsStore();

        string GetChartboostIdApp();
        string GetChartboostSignature();

        string GetStoreIdentifier();
    }
}
