/*
 * Wraps the AdColony SDK for one rewarded video zone. Awake subscribes ShowAD to EVENT.ShowAD, and
 * Start configures the SDK and installs the callbacks. A finished video hands success to
 * KiwiCommon's one-shot FinishVideo callback.
 */
using UnityEngine;
using System.Security.Cryptography;
using DG.Tweening;
using System.Security;
using UnityEngine.Advertisements;
using JsonFx.Json;

public class Kiwi_AdColony : MonoBehaviour
{
    public static string appID = "YOUR_ADCOLONY_APP_ID";
    public static string zoneID = "YOUR_ADCOLONY_ZONE_ID";
    public static bool IsAvail()
    {
        return AdColony.IsVideoAvailable(zoneID);
    }

    public enum EVENT
    { 
        ShowAD,
    }
    private void Awake()
    {
        EventManager.AddListener(EVENT.ShowAD, ShowAD);
    }
    private void Start()
    {        
        SetConfigure();
    }
    void SetConfigure()
    {
        // This runs from Start, so UserData.Instance must exist by then; its clientVersion is
        // passed as the version string.
        AdColony.Configure(UserData.Instance.clientVersion.ToString(), appID, zoneID);

        AdColony.OnVideoStarted = OnVideoStarted;
        AdColony.OnVideoFinished = OnVideoFinished;
        AdColony.OnAdAvailabilityChange = OnAdAvailabilityChange;
        AdColony.OnVideoFinishedWithInfo = OnVideoFinishedWithInfo;
        AdColony.OnV4VCResult = OnV4VCResult;
    }
    void CheckZone()
    {
    }
    
    void ShowAD()
    {
        // When no video is ready this returns silently, so FinishVideo stays set and is not
        // called.
        if (!IsAvail()){
            return;
        }
        AdColony.ShowVideoAd(zoneID);
    }

    #region EVENT
    void OnV4VCResult(bool success, string name, int amount)
    { 
        
    }
    void OnVideoFinishedWithInfo(AdColonyAd ad)
    { 

    }
    void OnVideoStarted()
    {

    }
    void OnAdAvailabilityChange(bool available, string zone_id) { }
    void OnVideoFinished(bool isFinish)
    {
        // FinishVideo is cleared after its call, so each request grants one reward; true is passed
        // whatever isFinish holds.
        if (KiwiCommon.Instance.FinishVideo != null)
        {
            KiwiCommon.Instance.FinishVideo(true);
            KiwiCommon.Instance.FinishVideo = null;
        }
    }
    #endregion
}
