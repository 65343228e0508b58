/*
 * Shows a newspaper-style popup for one album entry, opened either in event mode or as a plain
 * view. In event mode the game is paused, the belt stops and the "AlbumNews" clip plays; otherwise
 * "PopupOpenType1" plays. SetData fills the number, image, text and kind-specific decoration, and
 * looks up the user's Album record, whose isReward flag picks which share button shows. Sharing
 * runs a Facebook check, then posts the screen rectangle between the p1 and p2 markers, and the
 * first successful post pays 10 rubies. In event mode closing resumes the game and plays
 * "NewsInAlbum", whose "FinishAnim" animation event broadcasts ALBUM_IN and closes the popup.
 */
using UnityEngine;

public class PopupAlbumNews : APopup
{
    public enum EVENT
    {
        ALBUM_IN,
    }
    #region Sprite
    #region Define
    public GameObject btn_close;
    public GameObject btn_share;
    public GameObject btn_share2;
    public GameObject goShare;
    // 벽
    public GameObject wall;

    public Animation anim;
    public AnimationEventListener animEvent;

    // 번호
    public UILabel lb_no;

    // 내용
    public UILabel lb_news_detail;

    // 공유하기 멘트
    public UILabel lb_share;

    // 이미지
    public UITexture tex_image;

    // 건축물
    public UISprite spr_build;

    // 콤보
    public GameObject combo;
    public UILabel comboValue;

    // 우주생물
    public GameObject space;
    public UISprite spr_ally;

    public GameObject p1;
    public GameObject p2;


    #endregion

    #endregion

    public AlbumBase baseData;
    public Album data;
    /// <summary>
    /// Set by SetData and read later: it picks the close path in CloseAnim and decides whether a
    /// successful post closes the popup or just restores the buttons.
    /// </summary>
    bool isEvent;

    #region Override
    void Start()
    {
        // Animation events from the clips arrive here as strings and are handled in FinishAnim.
        animEvent.CallString = FinishAnim;
        UIEventListener.Get(btn_share).onClick = ClickShare;
        UIEventListener.Get(btn_share2).onClick = ClickShare;
        UIEventListener.Get(btn_close).onClick = ClickClose;
    }

    /// <summary>
    /// With enable true, exactly one share button is visible: btn_share before the reward is
    /// collected and btn_share2 after it. goShare shows only while the buttons are hidden. Nothing
    /// changes when data is null, which happens when the user's album list has no record with the
    /// entry's ID.
    /// </summary>
    void SetEnableButton(bool enable)
    {
        if (data == null)
            return;

        btn_share.SetActive(enable && !data.isReward);
        btn_share2.SetActive(enable && data.isReward);
        btn_close.SetActive(enable);
        goShare.SetActive(!enable);
    }

    // 버튼 클릭시
    void ClickClose(GameObject go)
    {
        SetEnableButton(false);
        CloseAnim();
    }

    /// <summary>
    /// Stops and rewinds the animation so the next open starts from its first frame, and restores
    /// the time scale and touch input that event mode and CloseAnim switch off.
    /// </summary>
    public override void Close()
    {
        anim.Stop();
        anim.Rewind();
        Defines.timeScale = 1;
        SceneManager.Instance.isTouch = true;
        base.Close();
    }

    /// <summary>
    /// When pausing, the status becomes EVENT before the belt-stop broadcast goes out. When
    /// resuming, the belt-start broadcast goes out first and the status returns to NORMAL after it.
    /// </summary>
    void SetGameControl(bool isPlay)
    {
        if (isPlay)
        {
            EventManager.Broadcast<bool>(TargetController.EVENT.BELT_MOVE, true);
            EventController.status = EventController.STATUS.NORMAL;
        }
        else
        {
            EventController.status = EventController.STATUS.EVENT;
            EventManager.Broadcast<bool>(TargetController.EVENT.BELT_MOVE, false);
        }
    }

    #endregion

    public void SetData(AlbumBase baseData, bool isEvent)
    {
        this.isEvent = isEvent;
        // An event-mode popup stays locked until CloseAnim clears the lock; a plain view is never
        // locked here.
        isLock = isEvent;
        // Resets the animated object's pose so the end pose of a previous clip does not carry into
        // this open.
        anim.gameObject.transform.localPosition = Vector3.zero;
        anim.gameObject.transform.localScale = Vector3.one;
        // Finds the user's own record for this entry by ID, or null if there is none.
        data = UserData.Instance.albumList.Find(Album => Album.ID == baseData.ID);
        Defines.PlaySFX("AlbumNewsPaper");
        SetEnableButton(true);
        if (isEvent)
        {
            anim.Play("AlbumNews");
            Defines.PlaySFX("AlbumNew");
            Defines.timeScale = 0;
            SetGameControl(false);
        }
        else
            anim.Play("PopupOpenType1");
        // Must stay before SetKind, which reads baseData and returns early while it is null.
        this.baseData = baseData;
        // For example, index 7 shows "No. 7".
        lb_no.text = string.Format("No. {0}", baseData.index);
        tex_image.mainTexture = Load(baseData.bgName);
        tex_image.MakePixelPerfect();
        SetKind();
        Defines.LocalizeLabel(lb_news_detail, baseData.titleKey);
        wall.SetActive(true);
        Defines.LocalizeLabel(lb_share, Defines.CSVFormat(Defines.CSV.Game_Album_News_Android));
    }

    // 종류에 따라 다르게 셋팅시키기
    void SetKind()
    {
        if (baseData == null)
            return;
        combo.SetActive(false);
        spr_build.gameObject.SetActive(false);
        space.SetActive(false);

        switch ((AlbumBase.KIND)baseData.ID)
        {
            case AlbumBase.KIND.BUILD1:
            case AlbumBase.KIND.BUILD2:
            case AlbumBase.KIND.BUILD3:
            case AlbumBase.KIND.BUILD4:
            case AlbumBase.KIND.BUILD5:
            case AlbumBase.KIND.BUILD6:
            case AlbumBase.KIND.BUILD7:
            case AlbumBase.KIND.BUILD8:
            case AlbumBase.KIND.BUILD9:
            case AlbumBase.KIND.BUILD10:
            case AlbumBase.KIND.BUILD11:
            case AlbumBase.KIND.BUILD12:
            case AlbumBase.KIND.BUILD13:
            case AlbumBase.KIND.BUILD14:
            case AlbumBase.KIND.BUILD15:
            case AlbumBase.KIND.BUILD16:
                spr_build.gameObject.SetActive(true);
                spr_build.spriteName = baseData.detailName;
                spr_build.MakePixelPerfect();
                break;
            case AlbumBase.KIND.COMBO100:
            case AlbumBase.KIND.COMBO500:
            case AlbumBase.KIND.COMBO1000:
                combo.SetActive(true);
                comboValue.text = baseData.detailName;
                break;
            case AlbumBase.KIND.SPACE1:
            case AlbumBase.KIND.SPACE2:
            case AlbumBase.KIND.SPACE3:
            case AlbumBase.KIND.SPACE4:
            case AlbumBase.KIND.SPACE5:
            case AlbumBase.KIND.SPACE6:
            case AlbumBase.KIND.SPACE7:
            case AlbumBase.KIND.SPACE8:
            case AlbumBase.KIND.SPACE9:
            case AlbumBase.KIND.SPACE10:
            case AlbumBase.KIND.SPACE11:
            case AlbumBase.KIND.SPACE12:
            case AlbumBase.KIND.SPACE13:
            case AlbumBase.KIND.SPACE14:
            case AlbumBase.KIND.SPACE15:
                space.SetActive(true);
                spr_ally.spriteName = baseData.detailName;
                spr_ally.MakePixelPerfect();
                // The ally sprite is drawn at twice its scale. Z becomes 0 because the
                // two-argument Vector3 constructor is used.
                spr_ally.gameObject.transform.localScale = new Vector3(2, 2);
                break;
        }
    }


    // 공유하기
    void ClickShare(GameObject go)
    {
        // The buttons stay hidden while the check and the post are pending. CheckFacebook or
        // OnPostResult shows them again.
        SetEnableButton(false);
        KiwiCommon.Instance.CheckFaceBook(CheckFacebook);
    }

    /// <summary>
    /// The share area is built from the screen positions of the p1 and p2 markers: x comes from p1,
    /// y from p2, and width and height are the absolute differences. For example, p1 at (100,400)
    /// and p2 at (300,150) give Rect(100,150,200,250).
    /// </summary>
    void CheckFacebook(bool active)
    {
        if (active)
        {
            EventController.status = EventController.STATUS.NORMAL;
            Defines.PlaySFX("Click");
            var p1 = UICamera.currentCamera.WorldToScreenPoint(this.p1.transform.position);
            var p2 = UICamera.currentCamera.WorldToScreenPoint(this.p2.transform.position);
            var rect = new Rect(p1.x, p2.y, Mathf.Abs(p2.x - p1.x), Mathf.Abs(p1.y - p2.y));
            KiwiCommon.Instance.PostFacebook(rect, OnPostResult);
            return;
        }
        else
        {
            // Without Facebook the buttons come back and a notice is shown.
            SetEnableButton(true);
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Facebook_NotInstall));
        }
    }
    //  유저 보상 이벤트 체크
    void OnPostResult(bool isPost)
    {
        if (isPost)
        {
            SetEnableButton(false);
            if (!data.isReward)
            {
                data.isReward = true;
                EventManager.Broadcast<int>(TopUI.EVENT.ADD_RUBY, 10);
            }
            if (isEvent)
                CloseAnim();
            else
                SetEnableButton(true);
        }
        else
        {
            SetEnableButton(true);
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Facebook_PostFail));
        }
    }
    // 신문 사라지기
    void CloseAnim()
    {
        isLock = false;
        wall.SetActive(false);
        SceneManager.Instance.isTouch = false;
        Defines.PlaySFX("AlbumNewsPaper");
        if (isEvent)
        {
            SetGameControl(true);
            anim.Play("NewsInAlbum");
        }
        else
        {
            SceneManager.Instance.isTouch = true;
            ClosePopup();
        }
    }

    // timeLine
    void FinishAnim(string result)
    {
        switch (result)
        {
            case "FinishAnim":
                SceneManager.Instance.isTouch = true;
                EventManager.Broadcast(EVENT.ALBUM_IN);
                if (UserData.Instance.albumList.Count > 2)
                    EventManager.Broadcast(GameManager.EVENT.REVIEW);
                ClosePopup();
                break;
            case "OpenNews":
                break;
        }
    }

    Texture2D Load(string name)
    {
        // Loads from the "Album/" resources folder. The result is null if no texture exists at
        // that path.
        Texture2D tex = Resources.Load<Texture2D>("Album/" + name);
        return tex;
    }
}
