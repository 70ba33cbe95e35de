// Stand-in for the ad banner plugin: it prints whether the banner is shown.
using UnityEngine;

public enum AdMobAndroidAd { Banner, SmartBanner }

public class AdFacade : MonoBehaviour
{
    public AdMobAndroidAd androidBannerType;
    public int X;
    public int Y;
    public float Width = 320f;

    public void ShowAd(bool pShow) { Debug.Log(pShow ? "Ad: banner shown" : "Ad: banner hidden"); }
}
