/*
 * Cloud-save menu. Save, load and list requests go out as broadcasts to both the Google Play and
 * the Game Center handlers. Save and load first ask for yes/no confirmation; the list does not.
 * The last-update label is filled when the popup starts and refreshed by a successful
 * SaveGameResult from either platform. Each time the popup becomes active, it calls
 * UserData.Save(true).
 */
using UnityEngine;

public class PopupCloudSave : APopup
{
    public enum EVENT
    {
        UPDATE_LASTDATE
    }

    // 벽
    public GameObject btn_wall;
    public GameObject btn_close;
    public GameObject btn_list;
    public GameObject btn_save;
    public GameObject btn_load;

    public UILabel lb_lastUpdate;

    #region Override
    void Start()
    {
        UIEventListener.Get(btn_wall).onClick = ClickClose;
        UIEventListener.Get(btn_close).onClick = ClickClose;
        UIEventListener.Get(btn_list).onClick = ClickButton;
        UIEventListener.Get(btn_save).onClick = ClickButton;
        UIEventListener.Get(btn_load).onClick = ClickButton;

        // Results from both platforms feed the same label update.
        EventManager.AddListener<bool, string>(KiwiAOS_GooglePlay.EVENT.SaveGameResult, UpdateLastDate);
        EventManager.AddListener<bool, string>(KiwiIOS_GameCenter.EVENT.SaveGameResult, UpdateLastDate);
        // The first fill passes the stored date as the description, so a blank stored date shows
        // "Empty".
        UpdateLastDate(true, UserData.Instance.lastUpdate);
        // On iPhone the saved-games list button is hidden.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            btn_list.SetActive(false);
    }

    void OnEnable()
    {
        UserData.Instance.Save(true);
    }

    /// <summary>
    /// A failed result leaves the label as it was. The description is only tested for emptiness:
    /// the text shown is always UserData.lastUpdate, or "Empty" when the description is null or
    /// empty.
    /// </summary>
    void UpdateLastDate(bool isSuccess, string description)
    {
        if (!isSuccess)
            return;
        string lastUpdate = "Empty";
        if (!string.IsNullOrEmpty(description))
            lastUpdate = UserData.Instance.lastUpdate;

        lb_lastUpdate.text = string.Format("Last Update : {0}", lastUpdate);
    }

    void ClickClose(GameObject go)
    {
        ClosePopup();
    }

    void ClickButton(GameObject go)
    {
        // While the user is flagged by isHacking, none of the three buttons does anything.
        if (UserData.Instance.isHacking)
            return;
        if (go == btn_list)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowSavedGamesUI);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowSavedGamesUI);
        }
        else if (go == btn_save)
        {
            if (UserData.Instance.isHacking)
                return;
            // OnSaveGame runs only when the player answers Yes.
            Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_CloudSave_SaveConfirm))
                .YesFunction = OnSaveGame;
        }
        else if (go == btn_load)
        {
            Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_CloudSave_LoadConfirm))
                .YesFunction = OnLoadGame;
        }
    }

    void OnSaveGame()
    {
        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGame);
        EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.SaveGame);
    }

    void OnLoadGame()
    {
        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.LoadGame);
        EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.LoadGame);
    }

    #endregion
}
