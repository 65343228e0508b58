using System.Linq;
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.Advertisements;
using DG.Tweening;
using System.Security;
using System;
using JsonFx.Json;

public class Kiwi_AppLovin : MonoBehaviour
{
    public enum EVENT
    {
        ShowAD,
        ShowInterstitial,        
    }    
    public static bool IsAvailVideo()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    public static bool IsAvailInterstitial()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    private void Awake()
    {
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        AppLovin.LoadRewardedInterstitial();
        AppLovin.SetUnityAdListener("AppLovin");
        EventManager.AddListener(EVENT.ShowAD, ShowAD);
        EventManager.AddListener(EVENT.ShowInterstitial, ShowInterstitial);
    }

    

    private void Start()
    {        
    }

    public void ShowInterstitial()    
    {
        if (AppLovin.HasPreloadedInterstitial())
        {
            AppLovin.ShowInterstitial();
        }
        else
        {
            AppLovin.PreloadInterstitial();
        }
    }

    public void ShowAD()
    {
        if (!IsAvailVideo()){
            return;
        }
        AppLovin.ShowRewardedInterstitial();
    }

    private void RequestReward(bool result)
    {
        if (KiwiCommon.Instance.FinishVideo != null)
        {
            KiwiCommon.Instance.FinishVideo(result);
            KiwiCommon.Instance.FinishVideo = null;
        }
    }

    #region EVENT

    public enum APPLOVIN_EVENT
    {
        LOADEDINTER,            // client load succeed
        LOADEDREWARDED,         // client rewarded load succeed
        LOADINTERFAILED,        // client load failed
        LOADREWARDEDFAILED,     // client rewarded load failed
        DISPLAYEDINTER,         // show interstitial
        DISPLAYEDREWARDED,      // show rewarded ad
        CLICKED,                // user clicked the ad
        HIDDENINTER,            // interstitial hide
        HIDDENREWARDED,         // rewarded ad hide
        VIDEOBEGAN,             // rewarded ad video started
        VIDEOSTOPPED,           // rewarded ad video ended
        REWARDAPPROVED,         // rewarded succeed
        REWARDREJECTED,         // delete reward
        REWARDTIMEOUT,          // reward timeout
        USERCLOSEDEARLY,  // player closed ad before video finished, ie. skipped
        REWARDINFOAPPROVED,    // get rewarded info success
        REWARDAPPROVEDINFO,    // get rewarded info failed
    }

    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains(APPLOVIN_EVENT.REWARDAPPROVEDINFO.ToString()))
        {

        }
        else if (ev.Contains(APPLOVIN_EVENT.VIDEOSTOPPED.ToString()))
        {
            RequestReward(true);
        }
        else if (ev.Contains(APPLOVIN_EVENT.HIDDENREWARDED.ToString()))
        {
            AppLovin.LoadRewardedInterstitial();
        }
    }
    #endregion
}
