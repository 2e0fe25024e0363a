// Stand-in for the repackager's ad layer (MyAdvertisementManager, MyAdsMgrDy and its InnerAdsLocType,
// the Condition placement enum). No ad network here: an inner (interstitial) ad is shown and
// closed at once, banners only change a flag; every call is logged.
using UnityEngine;

/// <summary>Ad placements named by the game's pause menu.</summary>
public enum Condition { Pause }

public class MyAdsMgrDy
{
    /// <summary>Inner-ad placements.</summary>
    public enum InnerAdsLocType { Setting }
}

public static class MyAdvertisementManager
{
    /// <summary>Whether a banner is up (set by OnShowBannerAds / OnHideBannerAds).</summary>
    public static bool BannerShown { get; private set; }

    /// <summary>Shows the inner ad for a placement; here it completes at once as watched.</summary>
    public static void OnShowInnerAds(int loc) => Debug.Log("MyAdvertisementManager.OnShowInnerAds " + loc + " (stand-in: shown and closed)");
    public static void OnShowInnerAds(MyAdsMgrDy.InnerAdsLocType loc) => Debug.Log("MyAdvertisementManager.OnShowInnerAds " + loc + " (stand-in: shown and closed)");
    public static void OnShowInnerAds(Condition loc) => Debug.Log("MyAdvertisementManager.OnShowInnerAds " + loc + " (stand-in: shown and closed)");

    public static void OnShowBannerAds(bool top)
    {
        BannerShown = true;
        Debug.Log("MyAdvertisementManager.OnShowBannerAds " + top);
    }

    public static void OnHideBannerAds()
    {
        BannerShown = false;
        Debug.Log("MyAdvertisementManager.OnHideBannerAds");
    }
}
