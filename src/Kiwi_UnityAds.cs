/*
 * Shows a Unity Ads rewarded video when EVENT.ShowAD fires and reports through KiwiCommon's
 * FinishVideo whether the viewer watched to the end.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.Advertisements;
using DG.Tweening;
using System.Security;
using JsonFx.Json;

public class Kiwi_UnityAds : MonoBehaviour
{
    public enum EVENT
    {
        ShowAD,
    }

    public static bool IsAvail()
    {
        return Advertisement.IsReady();
    }

    private void Start()
    {        
        EventManager.AddListener(EVENT.ShowAD, ShowAD);
    }
    
    public void ShowAD()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = RequestReward;

        if (!IsAvail()){
            return;
        }
        Advertisement.Show("rewardedVideoZone", options);
    }

    /// <summary>
    /// This passes true only for ShowResult.Finished, so skipped or failed shows report false;
    /// FinishVideo is then cleared for one use.
    /// </summary>
    private void RequestReward(ShowResult result)
    {
        if (KiwiCommon.Instance.FinishVideo != null)
        {
            KiwiCommon.Instance.FinishVideo(result == ShowResult.Finished);
            KiwiCommon.Instance.FinishVideo = null;
        }
    }
}
