// Plain stand-in for the AdMob SDK, Unity Ads and the "more games" screen: nothing is shown; each
// call logs what it would show. Interstitials close at once, rewarded ads are loaded once the
// network is started and report that they were watched.
using System;
using UnityEngine;

public class AdmobManager
{
    bool inited;

    // Takes the game's ApiInfor (the ad unit settings), which the stand-in has no use for.
    public void InitAdmob(object info)
    {
        inited = true;
        Debug.Log("[Admob] init");
    }

    public void ShowBanner() => Debug.Log("[Admob] show banner");
    public void HideBanner() => Debug.Log("[Admob] hide banner");

    public void ShowInterstitial(Action onClosed)
    {
        Debug.Log("[Admob] show interstitial");
        onClosed?.Invoke();
    }

    public bool IsRewardLoaded() => inited;

    public void ShowReward(Action<bool> onClosed)
    {
        Debug.Log("[Admob] show rewarded video");
        onClosed?.Invoke(true);
    }
}

public class UnityAdsManager
{
    bool inited;

    public void Init(string gameId)
    {
        inited = true;
        Debug.Log("[UnityAds] init " + gameId);
    }

    public bool IsVideoAvailable() => inited;

    public void ShowRewardedAd(Action<bool> onClosed)
    {
        Debug.Log("[UnityAds] show rewarded video");
        onClosed?.Invoke(true);
    }
}

public class MoregameManager
{
    public static readonly MoregameManager Instance = new MoregameManager();

    public void ShowMoregameFull(Action onClosed)
    {
        Debug.Log("[Moregame] show more games");
        onClosed?.Invoke();
    }
}
