/*
 * Schedules local reminders when the game is paused or quit, and clears them when it resumes. Each
 * reminder kind uses one fixed id, so it can be replaced or cancelled on its own. Awake registers
 * a single instance, hooks the mail and notification events, starts the anti-cheat detectors and
 * queues a version check five minutes later. The version check subscribes to the shared response
 * event and shows an update popup when the server number is higher. Rewarded videos try ad
 * networks in a fixed order, and the two social helpers each hold one pending callback until their
 * asynchronous result arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class KiwiCommon : MonoBehaviour
{
    public static Action LoginAction = null;
    private Action dialogYes = null;
    private Action dialogNo = null;
    /// <summary>
    /// Holds the callback from the latest PlayVideo call; a newer call replaces it.
    /// </summary>
    public Action<bool> FinishVideo = null;
    public int banner_height = 100;

    /// <summary>
    /// The first Awake to run claims this slot. Later copies return early and never register
    /// listeners or detectors.
    /// </summary>
    private static KiwiCommon instance = null;
    public static KiwiCommon Instance
    {
        get { return instance; }
    }

    public bool isPopup { get; set; }

    /// <summary>
    /// Each pending callback is set before its asynchronous request and cleared once it has been
    /// called, so it fires at most once per request.
    /// </summary>
    private Action<bool> facebookEnableResult = null;
    private Action<bool> facebookPostResult = null;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            return;

        // Reminders left over from the last session are cleared on start, so none fire while the
        // game is open.
        UpdateNotification(false);

        EventManager.AddListener("OnApplicationQuit", ReadyApplicationQuit);
        EventManager.AddListener((Enum)EVENT.SendMail, SendMail);
        EventManager.AddListener<int, string, string, int>((Enum)EVENT.SendLocalNotification, ScheduleLocalNotification);

        OnDetector();

        // Version check after 5 minutes
        Invoke("CheckVersion", 300f);
    }

    private void OnDetector()
    {
        // Tampered protected prefs, altered obscured values and speed hacks all go to the same
        // handler.
        ObscuredTypes.ObscuredPrefs.onAlterationDetected = OnCheatingDetected;
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(OnCheatingDetected);
        CodeStage.AntiCheat.Detectors.SpeedHackDetector.StartDetection(OnCheatingDetected);
    }

    private void OnCheatingDetected()
    {
        // The handler only sets a flag and shows a popup, so each detection shows the popup again.
        UserData.Instance.isHacking = true;
        UM_NotificationController.Instance.ShowNotificationPoup("Security Alert", "Security Alert");
    }

    public void CheckVersion()
    {
        // Removing the handler before adding it keeps repeated calls from subscribing twice.
        Kiwi.Instance.Response -= ResponseVersion;
        Kiwi.Instance.Response += ResponseVersion;
        SP.REQUEST.RequestVersion();
        Kiwi.Instance.RequestData(false);
    }

    private void ResponseVersion(SP.RESPONSE response)
    {
        // Responses without version data are ignored and the handler stays subscribed until a
        // version response arrives.
        if (response.RESPONSE_VERSION == null)
            return;
        Kiwi.Instance.Response -= ResponseVersion;

        // Versions are compared as floats, read the same on every device. For example, a server "1.3"
        // against client 1.2 opens the popup, while an equal or lower server version does nothing.
        float serverVersion = float.Parse(response.RESPONSE_VERSION.serverVersion, System.Globalization.CultureInfo.InvariantCulture);
        float clientVersion = (float)Kiwi.Instance.clientVersion;
        if (serverVersion > clientVersion)
        {
            Defines.isNeedUpdate = true;
            NoticeInfo info = Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_Version_Update));
            // Both answers leave the current scene: Yes opens the store and then also goes to the
            // title scene.
            info.YesFunction = GoStore;
            info.NoFunction = GoTitle;
        }
    }

    private void GoTitle()
    {
        SceneManager.Instance.Go(SceneManager.SceneName.SceneTitle);
    }

    private void GoStore()
    {
        Application.OpenURL("market://details?id=me.dalralia.beggar");
        GoTitle();
    }

    public enum ACHIEVEMENT_KIND
    {
        COIN_1000,
        COIN_1000000,
        COIN_100000000,
        LEVEL_10,
        LEVEL_100,
        LEVEL_200,
        ALLY_1,
        ALLY_10,
        COMBO_100,
        COMBO_1000,
        EVENT_THIEF_1,
        EVENT_LOTTO_1,
        EVENT_RICH_1,
        EVENT_BOMB_10,
        EVENT_CAT_10,
        COSTUME_BUY_1,
        FIELD_BUY_1,
        REBIRTH_1,
        BUILD_BUY_1,
        BUILD_BUY_5,
    }

    public enum EVENT
    {
        LOGIN_SUCCESS,
        LOGIN_FAIL,
        SendMail,
        SendLocalNotification,
        CancelLocalNotification,
        CancelLocalNotificationAll,
        UpdateAchievements,
        ShowBanner,
        RemoveBanner,
        LoadInterstisialsBanner,
        ShowInterstisialsBanner,
        PurchaseItem,
        PurchaseItemResult,
        RestoreItem,
    }

    public void SendMail()
    {
        string title = string.Format("[{0}]", Defines.GetLocalization(Defines.CSV.Title_Title));
        // The body carries the client version and runtime platform so support can tell which build
        // sent it.
        string message = string.Format("[Version : {0}, OS : {1}]", Kiwi.Instance.clientVersion, Application.platform);
        UM_ShareUtility.SendMail(title, message, "dalraliahelp@gmail.com");
    }

    /// <summary>
    /// Pausing schedules reminders for the time away, and resuming clears them all.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            UpdateNotification(true);
        }
        else
        {
            UpdateNotification(false);
        }
    }

    private void ReadyApplicationQuit()
    {
        UpdateNotification(true);
    }

    private void UpdateNotification(bool isActive)
    {
        if (isActive)
        {
            // These three kinds use ids 0, 1 and 2 and fire after one hour, one day and two days.
            SetNotification(NotificationKind.Default_Hour);
            SetNotification(NotificationKind.Default_Day);
            SetNotification(NotificationKind.Default_2Day);

            // Only the first owned poisoned ally is used, and its poisonTime is truncated to whole
            // seconds.
            Ally poison = UserData.Instance.allyList.Find(a => {return a.isPoison && a.level > 0;});
            if(poison != null)
            {
                string name = "Name_Ally" + poison.ID;
                SetNotification(NotificationKind.Poison, (int)poison.poisonTime, Defines.GetLocalization(name));
            }

            // Only builds with level above 0, a nonzero ID and more than a minute left count. The
            // longest time wins, plus a minute: builds with 120 and 400 seconds give a reminder at
            // 460 seconds. With no match, time stays 0 and the build reminder is cancelled.
            List<Build> buildList = UserData.Instance.buildList.FindAll(b => {return b.level > 0 && b.ID != 0 && b.remainTime > 60f;});
            if(buildList != null)
            {
                float time = 0f;
                for(int i=0; i<buildList.Count; ++i)
                {
                    if(buildList[i].remainTime > time)
                    {
                        time = buildList[i].remainTime;
                    }
                }

                if(time > 30f)
                {
                    SetNotification(NotificationKind.Build, (int)(time + 60f));
                }
                else
                {
                    CancelLocalNotification(NotificationKind.Build);
                }
            }

            // Same as builds but with no extra minute: skills with 90 and 300 seconds give a
            // reminder at 300 seconds.
            List<Skill> skillList = UserData.Instance.skillList.FindAll(s => s.remainTime > 60f && s.level > 0);
            if(skillList != null)
            {
                float time = 0f;
                for(int i=0; i<skillList.Count;++i)
                {
                    if(skillList[i].remainTime > time)
                    {
                        time = skillList[i].remainTime;
                    }
                }

                if(time > 30f)
                {
                    SetNotification(NotificationKind.Skill, (int)time);
                }
                else
                {
                    CancelLocalNotification(NotificationKind.Skill);
                }
            }
        }
        else
        {
            // Resuming cancels every kind, including the default ones.
            CancelAllLocalNotifications();
        }
    }

    public enum NotificationKind
    {
        ClearAll    = -1,
        Default_Hour,
        Default_Day ,
        Default_2Day,
        Poison,
        Build,
        Skill,
    }

    public void SetNotification(NotificationKind kind, int time = 0, string arg = "")
    {
        // When notifications are turned off, any call cancels every pending reminder, not only
        // this kind, then returns.
        if (!UserData.Instance.isNotification || kind == NotificationKind.ClearAll)
        {
            CancelAllLocalNotifications();
            return;
        }
        
        string title = Defines.GetLocalization(Defines.CSV.Title_Title);
        string message = string.Empty;

        // The three default kinds overwrite the time argument. The other kinds use the seconds
        // passed in, or 0 if none are given.
        switch (kind)
        {
            case NotificationKind.Default_Hour:
                message = Defines.GetLocalization(Defines.CSV.Game_Notification_Step1);
                time = 3600;
                break;
            case NotificationKind.Default_Day:
                message = Defines.GetLocalization(Defines.CSV.Game_Notification_Step2);
                time = 24 * 3600;
                break;
            case NotificationKind.Default_2Day:
                message = Defines.GetLocalization(Defines.CSV.Game_Notification_Step3);
                time = 24 * 3600 * 2;
                break;
            case NotificationKind.Poison:
                message = string.Format(Defines.GetLocalization(Defines.CSV.Game_Notification_Poison), arg);
                break;
            case NotificationKind.Build:
                message = Defines.GetLocalization(Defines.CSV.Game_Notification_Build);
                break;
            case NotificationKind.Skill:
                message = Defines.GetLocalization(Defines.CSV.Game_Notification_Skill);
                break;
        }

        // The enum value doubles as the platform id, so scheduling the same kind again uses the
        // same id.
        ScheduleLocalNotification((int)kind, title, message, time);
    }

    public void ScheduleLocalNotification(int id, string title, string message, int seconds)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AndroidNotificationBuilder notificationAndroidBuilder = new AndroidNotificationBuilder(id, title, message, seconds);
                notificationAndroidBuilder.SetSoundName("coin");
                notificationAndroidBuilder.SetVibration(true);
                notificationAndroidBuilder.SetLargeIcon("notification");
                notificationAndroidBuilder.SetIconName("icon_24dpi");
                AndroidNotificationManager.instance.ScheduleLocalNotification(notificationAndroidBuilder);
                break;
            case RuntimePlatform.IPhonePlayer:
                // The iOS path does not use the title and computes the fire time from the local
                // clock.
                ISN_LocalNotification notification = new ISN_LocalNotification(DateTime.Now.AddSeconds(seconds), message, true);
                notification.SetId(id);
                notification.Schedule();  
                break;
            default:
                break;
        }
    }

    public void CancelAllLocalNotifications()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AndroidNotificationManager.instance.CancelAllLocalNotifications();
                break;
            case RuntimePlatform.IPhonePlayer:
                IOSNotificationController.instance.CancelAllLocalNotifications();
                break;
            default:
                break;
        }

    }

    public void CancelLocalNotification(NotificationKind kind)
    {
        // Uses the same enum-to-id mapping as SetNotification, so only that kind's reminder is
        // targeted.
        int id = (int)kind;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AndroidNotificationManager.instance.CancelLocalNotification(id, true);
                break;
            case RuntimePlatform.IPhonePlayer:
                IOSNotificationController.instance.CancelLocalNotificationById(id);
                break;
            default:
                break;
        }
    }

    public void PlayVideo(Action<bool> result)
    {
        Instance.FinishVideo = result;

        bool isPlay = false;
        // Networks are tried in the order Unity Ads, AppLovin, AdColony, and only the first
        // available one is asked to show.
        if (Kiwi_UnityAds.IsAvail())
        {
            isPlay = true;
            EventManager.Broadcast((Enum)Kiwi_UnityAds.EVENT.ShowAD);
        }
        else if (Kiwi_AppLovin.IsAvailVideo())
        {
            isPlay = true;
            EventManager.Broadcast((Enum)Kiwi_AppLovin.EVENT.ShowAD);
        }
        else if(Kiwi_AdColony.IsAvail())
        {
            isPlay = true;
            EventManager.Broadcast((Enum)Kiwi_AdColony.EVENT.ShowAD);
        }

        // Reports false at once when no network has a video. When an ad is shown, this method does
        // not call the result.
        if (!isPlay && result != null)
            result(false);
    }

    /// <summary>
    /// Checks the same three networks in a different order, which does not change the answer.
    /// </summary>
    public bool IsAvailVideo()
    {
        if (Kiwi_AppLovin.IsAvailVideo())
            return true;
        if (Kiwi_UnityAds.IsAvail())
            return true;
        if (Kiwi_AdColony.IsAvail() )
            return true;
        return false;
    }

    public enum VideoList
    {
        UnityAds,
        AdColony,
        AppLovin,
    }

    public void CheckFaceBook(Action<bool> result)
    {
        facebookEnableResult = result;
        // Subscribes to a static event that the handler removes after the first result.
        AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
        AndroidNativeUtility.Instance.CheckIsPackageInstalled ("com.facebook.katana");
    }

    public void PostFacebook(Rect rect, Action<bool> result)
    {
        facebookPostResult = result;
        // Touch input stays off until the screenshot has been read.
        SceneManager.Instance.isTouch = false;
        StartCoroutine(IE_Screenshot(rect));
    }

    private IEnumerator IE_Screenshot(Rect rect)
    {
        // Waiting for the end of the frame lets ReadPixels copy a fully rendered frame rather than
        // a partly drawn one.
        yield return new WaitForEndOfFrame();
        // The rect size is truncated to whole pixels, and the pixels are written into the texture
        // starting at its corner.
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();

        SceneManager.Instance.isTouch = true;
        UM_ShareUtility.FacebookShare("share", tex);
        Destroy(tex);

        // Only on Android is success reported, after a fixed three-second wait; on other platforms
        // the callback stays pending.
        if (Application.platform == RuntimePlatform.Android)
        {
            yield return new WaitForSeconds(3f);
            if (facebookPostResult != null)
                facebookPostResult(true);
            facebookPostResult = null;
        }        
    }

    private void OnPackageCheckResult(AN_PackageCheckResult result) 
    {
        // Unsubscribes before calling back so later package checks do not reach this handler.
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
        if (facebookEnableResult != null)
            facebookEnableResult(result.IsSucceeded);
        facebookEnableResult = null;
    }
}
