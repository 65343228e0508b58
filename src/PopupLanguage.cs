/*
 * Language picker. Each language button shares the ChangeLanguage handler, which finds the clicked
 * object, stores the matching language in GlobalOption and then asks for the popup to close
 * through an event. The wall and the close button close it directly.
 */
using UnityEngine;

public class PopupLanguage : APopup
{
    #region Sprite
    #region Define
    /// <summary>
    /// btn_wall is bound to ClickClose like btn_close, so a tap on the wall closes the picker.
    /// </summary>
    public GameObject btn_wall;
    public GameObject btn_close;
    public GameObject btn_korean;
    public GameObject btn_english;
    public GameObject btn_japanese;
    public GameObject btn_ChineseSimplified;
    public GameObject btn_ChineseTraditional;
    public GameObject btn_French;
    public GameObject btn_German;
    public GameObject btn_thai;
    public GameObject btn_Turkish;
    public GameObject btn_Spanish;
    public GameObject btn_Italian;
    public GameObject btn_Portuguese;
    public GameObject btn_Polish;
    public GameObject btn_Russian;
    public GameObject btn_Arabic;

    #endregion


    /// <summary>
    /// All fifteen language buttons share one handler. Adding a language needs a field, a listener
    /// line here and a matching branch in ChangeLanguage.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(btn_wall).onClick = ClickClose;
        UIEventListener.Get(btn_close).onClick = ClickClose;
        UIEventListener.Get(btn_korean).onClick = ChangeLanguage;
        UIEventListener.Get(btn_english).onClick = ChangeLanguage;
        UIEventListener.Get(btn_japanese).onClick = ChangeLanguage;
        UIEventListener.Get(btn_ChineseSimplified).onClick = ChangeLanguage;
        UIEventListener.Get(btn_ChineseTraditional).onClick = ChangeLanguage;
        UIEventListener.Get(btn_French).onClick = ChangeLanguage;
        UIEventListener.Get(btn_German).onClick = ChangeLanguage;
        UIEventListener.Get(btn_thai).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Turkish).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Spanish).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Italian).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Portuguese).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Polish).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Russian).onClick = ChangeLanguage;
        UIEventListener.Get(btn_Arabic).onClick = ChangeLanguage;
    }

    #endregion
    #region Event Handler
    /// <summary>
    /// Plays a click and closes the popup directly.
    /// </summary>
    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }
    /// <summary>
    /// Compares the clicked object by reference against each button in order, so the first matching
    /// branch wins. An object that matches none leaves the language unchanged but still closes the
    /// popup.
    /// </summary>
    void ChangeLanguage(GameObject go)
    {
        Defines.PlaySFX("Click");
        if (go == btn_korean)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Korean;
        }
        else if (go == btn_english)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.English;
        }
        else if (go == btn_japanese)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Japanese;
        } 
        else if (go == btn_ChineseSimplified)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.ChineseSimplified;
        } 
        else if (go == btn_ChineseTraditional)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.ChineseTraditional;
        }
        else if (go == btn_French)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.French;
        }
        else if (go == btn_German)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.German;
        }
        else if (go == btn_thai)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Thai;
        }
        else if (go == btn_Turkish)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Turkish;
        }
        else if (go == btn_Spanish)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Spanish;
        }
        else if(go == btn_Italian)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Italian;
        }
        else if (go == btn_Portuguese)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Portuguese;
        }
        else if (go == btn_Polish)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Polish;
        }
        else if (go == btn_Russian)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Russian;
        }
        else if (go == btn_Arabic)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Arabic;
        }

        // Unlike ClickClose, this closes by broadcasting POPUP_CLOSE with this popup, so the close
        // is done by whatever listens for that event.
        EventManager.Broadcast<APopup>(GameManager.EVENT.POPUP_CLOSE, this);
    }
    #endregion
}
