// Stand-in for the ads and device-support SDK (YManager). There are no ads, no store pages and no
// video here: each call prints a line; a rewarded video answers "False" unless a test's own call
// to VideoStandIn makes one available.
using UnityEngine;

public class YManager : MonoBehaviour
{
    static bool videoAvailable;

    /// Only tests call this.
    public static void VideoStandIn(bool available)
    {
        videoAvailable = available;
    }

    public bool f_Start()
    {
        EngineHost.Print("ads: SDK started");
        return true;
    }

    public static void BannerHide() { EngineHost.Print("ads: banner hidden"); }
    public static void InterstitialShow() { EngineHost.Print("ads: interstitial"); }
    public static void OpenSite() { EngineHost.Print("ads: open site"); }
    public static void RateApp() { EngineHost.Print("ads: rate app"); }

    public static void ToastShow(int _time, string _text)
    {
        EngineHost.Print("toast: " + _text);
    }

    public static void AppTryExit()
    {
        EngineHost.Print("ads: exit");
        Application.Quit();
    }

    public static void RewardShow(GameObject _target, string _method, string _key, string _value)
    {
        EngineHost.Print("ads: rewarded video " + (videoAvailable ? "shown" : "not available"));
        _target.SendMessage(_method, new object[] { videoAvailable ? "True" : "False" });
    }
}
