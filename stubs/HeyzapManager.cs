// Stand-in for the ad service's manager: it shows no ad, says on the console what it would show,
// and reports a rewarded ad as loaded.
using UnityEngine;

public class HeyzapManager
{
    public static HeyzapManager current = new HeyzapManager();

    public void showBanner() => Debug.Log("ad: banner shown");
    public void hideBanner() => Debug.Log("ad: banner hidden");
    public void showInterstitialAd() => Debug.Log("ad: interstitial shown");
    public bool isReady() => true;
}
