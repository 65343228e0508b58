/*
 * Runs the main game scene. It resets shared static state, loads the save and registers event-bus
 * listeners, then either shows the intro or starts play. Other components reach it mostly through
 * EventManager broadcasts, which it routes to popup handling, menu and music switching, banner
 * layout, rebirth or reset, and achievement checks. Open popups are kept in an ordered list whose
 * last entry is the one Escape closes. Saving goes through OnSaveGame, which does nothing until
 * GameStart has run. After start, a server-time request measures the time the player was away and
 * broadcasts that gap.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// NORMAL lets CheckReady pass. GoBattle sets BATTLE and RebirthGame sets STOP, and either one
    /// blocks it.
    /// </summary>
    public enum STATUS
    {
        NORMAL,
        BATTLE,
        STOP
    }
    /// <summary>
    /// Static fields keep their values across scene loads, so Awake sets this back to NORMAL on
    /// every load.
    /// </summary>
    public static STATUS status = STATUS.NORMAL;
    public enum MENU_LIST
    {
        NONE,
        STAGE,
        MYHOME,
        BATTLE
    }
    /// <summary>
    /// OpenMenu ignores a request for the menu already shown, so Awake resets this to NONE; that
    /// lets Init's OpenMenu(STAGE) run again after a scene reload.
    /// </summary>
    public static MENU_LIST MENU = MENU_LIST.NONE;

    public TopUI topUI;

    public GameObject touchPos;
    public GameObject wall;

    public Rebirth rebirth;
    public PopupVideo popupVideo;
    public PopupOption popupOption;
    public PopupRebirthReward popupRebirthReward;
    public PopupLotto popupLotto;
    public PopupBuildGet popupBuildGet;
    public PopupCloudSave popupCloudSave;
    public PopupLanguage popupLanguage;
    public PopupBoss popupBoss;
    public PopupAchievement popupAchievement;
    public PopupAlbumNews popupAlbumNews;
    public PopupAlbum popupAlbum;
    public PopupIntro popupIntro;
    public PopupRebirthNotice popupRebirthNotice;
    public PopupStatistics popupStatistics;

    /// <summary>
    /// Each value is mapped to one of the serialized popup fields by the switch in OpenPopup.
    /// </summary>
    public enum POPUP_LIST
    {
        VIDEO,
        OPTION,
        REBIRTH_REWARD,
        REBIRTH_NOTICE,
        LOTTO,
        BUILD_GET,
        LANGUAGE,
        CLOUD_SAVE,
        BOSS,
        ACHIEVEMENT,
        ALBUM_NEWS,
        ALBUM,
        INTRO,
        STATISTICS
    }
    /// <summary>
    /// Ordered stack of popups this class has opened; the last element counts as the top one, which
    /// CloseLastPopup acts on.
    /// </summary>
    private System.Collections.Generic.List<APopup> OpenPopupList = new System.Collections.Generic.List<APopup>();
    public enum EVENT
    {
        POPUP_OPEN,
        POPUP_CLOSE,
        WALL,
        MENU,
        RESET,
        REBIRTH,
        MUSIC_PLAY,
        BUILD_GET,
        BOSS,
        ALBUM_NEWS_OPEN,
        ALBUM_NEW_GET,
        GAME_START,
        RECOMING_TIME,
        REVIEW
    }

    public UIAnchor botAnchor;
    public GameObject bannerBg;
    /// <summary>
    /// Order matters: OpenMenu casts mapNo straight to this enum, so mapNo 1 gives MAP1, 6 gives
    /// MAP6 and 0 gives NONE, which stops the music.
    /// </summary>
    public enum SOUND_KIND
    {
        NONE,
        MAP1,
        MAP2,
        MAP3,
        MAP4,
        MAP5,
        MAP6,
        FEVER,
        MYHOME,
        BATTLE
    }

    /// <summary>
    /// Returns true only when this class and the fever, event and field controllers all report
    /// NORMAL; any other state in any of them returns false.
    /// </summary>
    public static bool CheckReady()
    {
        if (status != STATUS.NORMAL)
            return false;
        if (FeverController.status != FeverController.STATUS.NORMAL)
            return false;
        if (EventController.status != EventController.STATUS.NORMAL)
            return false;
        if (FieldController.status != FieldController.STATUS.NORMAL)
            return false;

        return true;
    }
    private void Update()
    {
        // A server time of 0 means none is known yet, so it is not advanced. Unscaled delta keeps
        // both clocks running at real speed whatever Time.timeScale is.
        if (UserData.Instance.serverTime != 0d)
            UserData.Instance.serverTime += Time.unscaledDeltaTime;
        UserData.Instance.statistics.TotalPlayTime += Time.unscaledDeltaTime;
        CheckQuit();
    }
    /// <summary>
    /// Polled every frame from Update. Escape closes the top popup only when the manager exists,
    /// the scene has loaded, and no loading screen, effect, wall or notice popup is active.
    /// </summary>
    private void CheckQuit()
    {
        if (!Defines.HaveManager())
        {
            return;
        }
        if (!SceneManager.Instance.isLoaded)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (LoadingUI.isActive)
            {
                return;
            }
            if (Defines.isEffect)
            {
                return;
            }
            if (wall.activeInHierarchy)
            {
                return;
            }
            if (SceneManager.Instance.noticePopup.isActive)
            {
                return;
            }
            // With no tracked popup, Escape does nothing here.
            if (OpenPopupList.Count > 0)
                CloseLastPopup();
        }
    }
    /// <summary>
    /// Holds the clip last loaded by PlayMusic.
    /// </summary>
    UnityEngine.AudioClip bgClip;
    UnityEngine.AudioClip feverClip;
    /// <summary>
    /// Runs before Start, so the static states and the loaded save are ready before Init and
    /// CheckIntro read them.
    /// </summary>
    void Awake()
    {
        MENU = MENU_LIST.NONE;
        status = STATUS.NORMAL;
        FeverController.status = FeverController.STATUS.NORMAL;
        EventController.status = EventController.STATUS.NORMAL;
        FieldController.status = FieldController.STATUS.NORMAL;

        DOTween.Init();
        
        // CheckIntro later reads coin, rebirth and isIntro from this loaded data.
        UserData.Instance.LoadAll();

        bannerBg.SetActive(false);

        // Banner events arrive with the banner's pixel height, or ask for the banner area to be
        // cleared.
        EventManager.AddListener<int>(KiwiAOS_Admob.EVENT.BANNER_SIZE, ResizeBannerBG);
        EventManager.AddListener(KiwiCommon.EVENT.RemoveBanner, RemoveBanner);

        Defines.timeScale = 1f;
    }
    /// <summary>
    /// Lifts the bottom UI anchor above the banner. For example, a height of 100 gives an offset of
    /// (0, 100) and shows the backdrop; a height of 0 gives no offset and hides it.
    /// </summary>
    void ResizeBannerBG(int height)
    {
        botAnchor.pixelOffset = new Vector2(0, height);
        botAnchor.enabled = true;
        bannerBg.SetActive(height != 0);
    }
    /// <summary>
    /// Players with isNoAds or the isSpecial flag get a RemoveBanner broadcast; everyone else gets
    /// ShowBanner.
    /// </summary>
    void ShowBanner()
    {
        if (UserData.Instance.isNoAds || Defines.isSpecial)
        {
             EventManager.Broadcast(KiwiCommon.EVENT.RemoveBanner);
        }
        else
        {
            EventManager.Broadcast(KiwiCommon.EVENT.ShowBanner);
        }
    }
    /// <summary>
    /// Reverses ResizeBannerBG: zero offset and no backdrop.
    /// </summary>
    void RemoveBanner()
    {
        botAnchor.pixelOffset = Vector2.zero;
        botAnchor.enabled = true;
        bannerBg.SetActive(false);
    }
    /// <summary>
    /// Turns a SOUND_KIND into a clip name from the "Music2" group and plays it looped.
    /// </summary>
    private void PlayMusic(SOUND_KIND kind)
    {
        string soundString = string.Empty;
        switch (kind)
        {
            case SOUND_KIND.MAP1:
                soundString = "stage1_sudden01";
                break;
            case SOUND_KIND.MAP2:
                soundString = "stage2_sea";
                break;
            case SOUND_KIND.MAP3:
                soundString = "stage3_ghost";
                break;
            case SOUND_KIND.MAP4:
                soundString = "stage4_field";
                break;
            case SOUND_KIND.MAP5:
                soundString = "stage5_jungle";
                break;
            case SOUND_KIND.MAP6:
                soundString = "stage6_pole";
                break;
            case SOUND_KIND.BATTLE:
                soundString = "Clockwork LOOP";
                break;
            case SOUND_KIND.MYHOME:
                soundString = "home_bathhouse";
                break;
        }

        // NONE stops the music. A kind with no case above, such as FEVER, leaves the name empty
        // and returns, so the current music keeps playing.
        if (kind == SOUND_KIND.NONE)
            SoundManager.StopMusic();
        else
        {
            if (string.IsNullOrEmpty(soundString))
                return;

            bgClip = SoundManager.Load(soundString, "Music2");
            // If the clip fails to load, nothing is played and the previous music is not stopped.
            if (bgClip != null)
            {
                SoundManager.Play(bgClip, true, null);
            }
        }
    }
    void Start()
    {
        // A press on the touch area becomes a TOUCH broadcast through TouchPos.
        UIEventListener.Get(touchPos).onPress = TouchPos;
        
        Init();
    }
    /// <summary>
    /// Registers every game-event listener, then sets popup flags before CheckIntro can open the
    /// intro popup.
    /// </summary>
    private void Init()
    {
        EventManager.AddListener<POPUP_LIST>(EVENT.POPUP_OPEN, OpenPopup);
        EventManager.AddListener<APopup>(EVENT.POPUP_CLOSE, ClosePopup);
        EventManager.AddListener<bool>(EVENT.WALL, SetWall);
        EventManager.AddListener<MENU_LIST>(EVENT.MENU, OpenMenu);
        EventManager.AddListener<SOUND_KIND>(EVENT.MUSIC_PLAY, ChangeSound);
        EventManager.AddListener(EVENT.RESET, ResetGame);
        EventManager.AddListener(EVENT.REBIRTH, RebirthGame);
        EventManager.AddListener<int>(EVENT.BUILD_GET, BuildGet);
        EventManager.AddListener(TopUI.EVENT.UPDATE_RUBY, OnSaveGame);
        EventManager.AddListener(TopUI.EVENT.UPDATE_CONTRACT, OnSaveGame);
        EventManager.AddListener<int>(EVENT.BOSS, GoBattle);
        EventManager.AddListener<StoreBase>(KiwiCommon.EVENT.PurchaseItemResult, PurchaseItemResult);
        EventManager.AddListener<AlbumBase.KIND, bool>(EVENT.ALBUM_NEWS_OPEN, OpenAlbumNews);
        EventManager.AddListener<AlbumBase.KIND>(EVENT.ALBUM_NEW_GET, CheckAlbumNews);
        
        EventManager.AddListener(EVENT.GAME_START, GameStart);
        EventManager.AddListener(EVENT.REVIEW, GameReview);

        EventManager.AddListener<Skill>(ListItemSkill.EVENT.LEVEL_UP, CheckAchievementLevel);
        EventManager.AddListener(ListItemAlly.EVENT.HIRE, CheckAchievementHire);
        EventManager.AddListener<int>(ComboController.EVENT.COMBO_COUNT, CheckAchievementCombo);
        EventManager.AddListener<Build>(BuildListController.EVENT.BUY, CheckAchievementBuild);
        EventManager.AddListener(CostumeListController.EVENT.BUY, CheckAchievementCostume);
        EventManager.AddListener<int>(FieldListController.EVENT.UNLOCK, CheckAchievementBattle);
        EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckAchievementCoin);
        
        // Clears the list so a fresh scene does not start with stale popup references.
        OpenPopupList.Clear();

        // isOverlap popups open on top without closing others. isLock popups are never closed by
        // CloseLastPopup, and a new non-overlap popup leaves them open.
        popupLanguage.isOverlap = true;
        popupCloudSave.isOverlap = true;
        
        popupBoss.isLock = true;
        popupBoss.isOverlap = true;
        popupAlbumNews.isOverlap = true;
        popupStatistics.isOverlap = true;

        popupIntro.isLock = true;

        // CheckIntro runs first; OpenMenu(STAGE) then starts the music for the current map.
        CheckIntro();
        OpenMenu(MENU_LIST.STAGE);
    }
    /// <summary>
    /// The review prompt is shown at most once. The flag is set before the prompt appears, so
    /// choosing No does not bring it back.
    /// </summary>
    void GameReview()
    {
        if(UserData.Instance.isReview)
        {
            return;
        }
        UserData.Instance.isReview = true;
        Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_Review)).YesFunction = GoReview;
    }
    void GoReview()
    {
        UnityEngine.Application.OpenURL("market://details?id=me.dalralia.beggar");
    }
    /// <summary>
    /// Removing the handler before adding it keeps a single subscription if this is called more
    /// than once.
    /// </summary>
    private void CheckServerTime()
    {
        Kiwi.Instance.Response -= ResponseServerTime;
        Kiwi.Instance.Response += ResponseServerTime;

        SP.REQUEST.RequestTime();
        Kiwi.Instance.RequestData(false);
    }
    /// <summary>
    /// Responses without a time part are ignored and leave the handler subscribed; it is removed
    /// only once a time arrives.
    /// </summary>
    private void ResponseServerTime(SP.RESPONSE response)
    {
        if (response.RESPONSE_TIME == null)
            return;

        Kiwi.Instance.Response -= ResponseServerTime;

        SyncServerTime(response.RESPONSE_TIME.time);
    }
    /// <summary>
    /// The first sync only sets the clock. Later, if local time is behind, the whole-second gap is
    /// broadcast: local 1000.4 and server 1600 give 1600 - 1000 = 600, and local is then set to
    /// 1600.
    /// </summary>
    private void SyncServerTime(int serverTime)
    {
        if (UserData.Instance.serverTime == 0d)
            UserData.Instance.serverTime = serverTime;

        if (UserData.Instance.serverTime < serverTime)
        {
            int computingTime = serverTime - (int)UserData.Instance.serverTime;
            EventManager.Broadcast(EVENT.RECOMING_TIME, computingTime);
            UserData.Instance.serverTime = serverTime;
        }
    }
    /// <summary>
    /// A save with no intro seen, zero coin and zero rebirths counts as a new player. It resets
    /// achievements on both services and opens the locked intro popup, and play starts later
    /// through GAME_START. Any other save starts at once.
    /// </summary>
    private void CheckIntro()
    {
        if (!UserData.Instance.isIntro && (long)UserData.Instance.coin == 0 && UserData.Instance.rebirth == 0)
        {
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ResetAchievements);
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ResetAchievements);
            OpenPopup(POPUP_LIST.INTRO);
        }
        else
        {
            GameStart();
        }
    }
    /// <summary>
    /// Gate for OnSaveGame; false until GameStart runs.
    /// </summary>
    private bool isGameStart;
    /// <summary>
    /// Reached directly or through the GAME_START event. The flag is set before OnSaveGame so the
    /// intro-done save is really written.
    /// </summary>
    void GameStart()
    {
        isGameStart = true;

        if (!UserData.Instance.isIntro)
        {
            EventManager.Broadcast(CharController.EVENT.TALK, CharAlly.KIND.HERO, Defines.CSVFormat(Defines.CSV.Game_Intro_Text6));
            UserData.Instance.isIntro = true;
            OnSaveGame();
        }

        ShowBanner();

        // The remaining start steps run one frame later in IE_Start.
        StartCoroutine(IE_Start());
    }
    IEnumerator IE_Start()
    {
        // Waits one frame, so every Start call of this frame has run before the broadcasts below.
        yield return null;

        CheckRebirth();
        EventManager.Broadcast(EventController.EVENT.START);
        EventManager.Broadcast(TargetController.EVENT.BELT_MOVE, true);
        CheckServerTime();
    }
    /// <summary>
    /// Records an album kind the first time it is earned, as a completed entry, and shows the news
    /// popup. Kinds already in the list are ignored, so repeated broadcasts show nothing.
    /// </summary>
    void CheckAlbumNews(AlbumBase.KIND kind)
    {
        Album album = UserData.Instance.albumList.Find(Album =>
        {
            return Album.ID == (int)kind;
        });
        if (album == null)
        {
            album = new Album();
            album.ID = (int)kind;
            album.isComplete = true;

            UserData.Instance.albumList.Add(album);

            OpenAlbumNews(kind, true);
        }
    }
    /// <summary>
    /// The popup is opened first, then filled with the album base whose kind matches.
    /// </summary>
    void OpenAlbumNews(AlbumBase.KIND kind, bool isEvent)
    {
        OpenPopup(POPUP_LIST.ALBUM_NEWS);

        AlbumBase AlbumBase = UserData.Instance.albumBaseList.Find(AlbumBase =>
        {
            return AlbumBase.kind == kind;
        });

        popupAlbumNews.SetData(AlbumBase, isEvent);
    }
    /// <summary>
    /// Maps build IDs 1 to 16 to BUILD1 to BUILD16. Any other ID keeps the default BUILD1.
    /// </summary>
    void BuildGet(int ID)
    {
        AlbumBase.KIND kind = AlbumBase.KIND.BUILD1;
        switch (ID)
        {
            case 1:
                kind = AlbumBase.KIND.BUILD1;
                break;
            case 2:
                kind = AlbumBase.KIND.BUILD2;
                break;
            case 3:
                kind = AlbumBase.KIND.BUILD3;
                break;
            case 4:
                kind = AlbumBase.KIND.BUILD4;
                break;
            case 5:
                kind = AlbumBase.KIND.BUILD5;
                break;
            case 6:
                kind = AlbumBase.KIND.BUILD6;
                break;
            case 7:
                kind = AlbumBase.KIND.BUILD7;
                break;
            case 8:
                kind = AlbumBase.KIND.BUILD8;
                break;
            case 9:
                kind = AlbumBase.KIND.BUILD9;
                break;
            case 10:
                kind = AlbumBase.KIND.BUILD10;
                break;
            case 11:
                kind = AlbumBase.KIND.BUILD11;
                break;
            case 12:
                kind = AlbumBase.KIND.BUILD12;
                break;
            case 13:
                kind = AlbumBase.KIND.BUILD13;
                break;
            case 14:
                kind = AlbumBase.KIND.BUILD14;
                break;
            case 15:
                kind = AlbumBase.KIND.BUILD15;
                break;
            case 16:
                kind = AlbumBase.KIND.BUILD16;
                break;
        }
        CheckAlbumNews(kind);
    }
    /// <summary>
    /// Store item 2 sets only isNoAds1 and keeps the banner. Items 3 to 5 also set isNoAds and
    /// remove the banner. Every purchase, listed or not, plays the sound and adds storeBase.Count
    /// rubies.
    /// </summary>
    void PurchaseItemResult(StoreBase storeBase)
    {
        switch (storeBase.ID)
        {
            case 2:
                UserData.Instance.isNoAds1 = true;
                UserData.Instance.Save(true);
                break;
            case 3:
            case 4:
            case 5:
                EventManager.Broadcast(KiwiCommon.EVENT.RemoveBanner);
                UserData.Instance.isNoAds = true;
                UserData.Instance.isNoAds1 = true;
                UserData.Instance.Save(true);
                break;
        }
        Defines.PlaySFX("BuyCash");
        EventManager.Broadcast<int>(TopUI.EVENT.ADD_RUBY, storeBase.Count);
    }
    /// <summary>
    /// Re-sends every achievement state with neutral arguments. A null skill makes the level check
    /// look up skill 1, combo 0 matches no album threshold, and the current map number drives the
    /// battle check.
    /// </summary>
    private void UpdateAchievementsAll()
    {
        CheckAchievementLevel(null);
        CheckAchievementHire();
        CheckAchievementCombo(0);
        CheckAchievementBuild(null);
        CheckAchievementCostume();
        CheckAchievementCoin();
        CheckAchievementBattle(UserData.Instance.mapNo);
    }
    /// <summary>
    /// Thresholds are cumulative: 2,000,000 coins sends COIN_1000 and COIN_1000000 to both
    /// services.
    /// </summary>
    private void CheckAchievementCoin()
    {
        if ((long)UserData.Instance.coin >= 1000)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_1000);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_1000);
        }
        if ((long)UserData.Instance.coin >= 1000000)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_1000000);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_1000000);
        }
        if ((long)UserData.Instance.coin >= 100000000)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_100000000);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COIN_100000000);
        }
    }
    /// <summary>
    /// Saves first in every case. Only IDs above 1 send FIELD_BUY_1.
    /// </summary>
    private void CheckAchievementBattle(int ID)
    {
        OnSaveGame();

        if (ID <= 1)
        {
            return;
        }

        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.FIELD_BUY_1);
        EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.FIELD_BUY_1);
    }
    /// <summary>
    /// Any bought costume counts. The save happens only when one is found.
    /// </summary>
    private void CheckAchievementCostume()
    {
        Costume costume = UserData.Instance.costumeList.Find(Costume =>
        {
            return Costume.isBuy;
        });

        if (costume == null)
        {
            return;
        }

        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COSTUME_BUY_1);
        EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COSTUME_BUY_1);

        OnSaveGame();
    }
    /// <summary>
    /// Only skill ID 1 is tracked. TopLevel keeps the highest level seen, and levels 10, 100 and
    /// 200 send cumulative achievements; for example, level 150 sends LEVEL_10 and LEVEL_100.
    /// </summary>
    private void CheckAchievementLevel(Skill skill)
    {
        if (skill == null)
        {
            skill = UserData.Instance.skillList.Find(Skill =>
            {
                return Skill.ID == 1;
            });
        }

        if (skill != null && skill.ID == 1)
        {
            if(UserData.Instance.statistics.TopLevel < skill.level)
            {
                UserData.Instance.statistics.TopLevel = skill.level;
            }
            if (skill.level >= 10)
            {
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_10);
                EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_10);
            }
            if (skill.level >= 100)
            {
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_100);
                EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_100);
            }
            if (skill.level >= 200)
            {
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_200);
                EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.LEVEL_200);
            }
            UserData.Instance.Save(false);
        }
    }
    /// <summary>
    /// Counts allies with a level above 0 as hired. With 12 such allies, both ALLY_1 and ALLY_10
    /// are sent.
    /// </summary>
    private void CheckAchievementHire()
    {
        if (UserData.Instance.allyList == null)
            return;

        int degree = 0;
        for (int i = 0; i < UserData.Instance.allyList.Count; i++)
        {
            if (UserData.Instance.allyList[i].level > 0)
                degree++;
        }
        if (degree >= 1)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.ALLY_1);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.ALLY_1);
        }
        if (degree >= 10)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.ALLY_10);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.ALLY_10);
        }
        UserData.Instance.Save(false);
    }
    /// <summary>
    /// Album entries fire only on exact counts of 100, 500 or 1000. The achievements use the stored
    /// TopCombo, not the passed count.
    /// </summary>
    private void CheckAchievementCombo(int combo)
    {
        if (combo == 100)
        {
            EventManager.Broadcast<AlbumBase.KIND>(EVENT.ALBUM_NEW_GET, AlbumBase.KIND.COMBO100);
        }
        else if (combo == 500)
        {
            EventManager.Broadcast<AlbumBase.KIND>(EVENT.ALBUM_NEW_GET, AlbumBase.KIND.COMBO500);
        }
        else if (combo == 1000)
        {
            EventManager.Broadcast<AlbumBase.KIND>(EVENT.ALBUM_NEW_GET, AlbumBase.KIND.COMBO1000);
        }

        if (UserData.Instance.statistics.TopCombo >= 100)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_100);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_100);
        }

        if (UserData.Instance.statistics.TopCombo >= 1000)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_1000);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_1000);
        }
    }
    /// <summary>
    /// Goes by the list size: 2 or more entries send BUILD_BUY_1, and 6 or more also send
    /// BUILD_BUY_5. The build argument is not read.
    /// </summary>
    private void CheckAchievementBuild(Build build)
    {
        if (UserData.Instance.buildList == null)
            return;

        if (UserData.Instance.buildList.Count >= 2)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_1);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_1);
        }

        if (UserData.Instance.buildList.Count >= 6)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_5);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_5);
        }

        OnSaveGame();
    }
    /// <summary>
    /// BATTLE status makes CheckReady false and the belt stops before the locked boss popup opens
    /// for the given map.
    /// </summary>
    void GoBattle(int mapID)
    {
        status = STATUS.BATTLE;
        EventManager.Broadcast(TargetController.EVENT.BELT_MOVE, false);
        OpenPopup(POPUP_LIST.BOSS);
        popupBoss.OnBattlePopup(mapID);
    }
    /// <summary>
    /// Every save path goes through this gate, so nothing is written before GameStart.
    /// </summary>
    private void OnSaveGame()
    {
        if (!isGameStart)
            return;

        UserData.Instance.Save(true);
    }
    /// <summary>
    /// A pending rebirth point count is shown in the reward popup; that runs once per scene start
    /// from IE_Start.
    /// </summary>
    private void CheckRebirth()
    {
        if (UserData.Instance.rebirthPoint > 0)
        {
            EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.REBIRTH_1);
            EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.REBIRTH_1);
            popupRebirthReward.SetReward((int)UserData.Instance.rebirthPoint);
            OpenPopup(POPUP_LIST.REBIRTH_REWARD);
        }
    }
    /// <summary>
    /// Deleting both save keys and loading the title scene starts the player from scratch.
    /// </summary>
    private void ResetGame()
    {
        EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ResetAchievements);
        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ResetAchievements);
        
        ObscuredPrefs.DeleteKey(UserData.PREFS.RESUME_REWARD.ToString());
        ObscuredPrefs.DeleteKey(UserData.PREFS.USER_DATA.ToString());
        SceneManager.Instance.Go(SceneManager.SceneName.SceneTitle);
    }
    /// <summary>
    /// Stops play and blocks input with the wall, then plays the rebirth sequence. FinishRebirth
    /// runs when that sequence calls Finish.
    /// </summary>
    private void RebirthGame()
    {
        ObscuredPrefs.DeleteKey(UserData.PREFS.RESUME_REWARD.ToString());
        status = STATUS.STOP;
        SetWall(true);
        EventManager.Broadcast(TargetController.EVENT.BELT_MOVE, false);
        rebirth.Finish = FinishRebirth;
        rebirth.gameObject.SetActive(true);
    }
    /// <summary>
    /// Applies the rebirth to the data, saves it and reloads the game scene, whose Awake resets the
    /// static state.
    /// </summary>
    private void FinishRebirth()
    {
        UserData.Instance.Rebirth();
        OnSaveGame();
        SceneManager.Instance.Go(SceneManager.SceneName.SceneGame);
    }
    void ChangeSound(SOUND_KIND kind)
    {
        PlayMusic(kind);
    }
    /// <summary>
    /// STAGE plays the music of the current map through the enum cast, and MYHOME plays the home
    /// track. BATTLE and NONE change no music.
    /// </summary>
    void OpenMenu(MENU_LIST menu)
    {
        if (MENU == menu)
        {
            return;
        }

        MENU = menu;

        switch (menu)
        {
            case MENU_LIST.STAGE:
                PlayMusic((SOUND_KIND)UserData.Instance.mapNo);
                break;
            case MENU_LIST.MYHOME:
                PlayMusic(SOUND_KIND.MYHOME);
                break;
        }

        // Only STAGE or MYHOME shows a root object; other menus hide both.
        goStage.SetActive(menu == MENU_LIST.STAGE);
        goHome.SetActive(menu == MENU_LIST.MYHOME);
    }

    void SetWall(bool enable)
    {
        wall.SetActive(enable);
    }
    /// <summary>
    /// Only the press, not the release, sends a touch.
    /// </summary>
    void TouchPos(GameObject go, bool isPress)
    {
        if (!isPress)
            return;

        EventManager.Broadcast(TargetController.EVENT.TOUCH);
    }
    void OnApplicationQuit()
    {
        OnSaveGame();
        EventManager.Broadcast("OnApplicationQuit");
    }
    /// <summary>
    /// Saving on pause keeps progress if the app is killed in the background; on resume every
    /// achievement is re-sent.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {   
            OnSaveGame();
        }
        else
        {
            UpdateAchievementsAll();
        }
    }
    public GameObject goStage;
    public GameObject goHome;

    /// <summary>
    /// Opens the popup mapped from the enum and pushes it on the tracked list.
    /// </summary>
    public void OpenPopup(POPUP_LIST popup)
    {
        Defines.PlaySFX("Click");

        APopup Popup = null;
        switch (popup)
        {
            case POPUP_LIST.VIDEO:
                Popup = popupVideo;
                break;
            case POPUP_LIST.OPTION:
                Popup = popupOption;
                break;
            case POPUP_LIST.REBIRTH_REWARD:
                Popup = popupRebirthReward;
                break;
            case POPUP_LIST.LOTTO:
                Popup = popupLotto;
                break;
            case POPUP_LIST.BUILD_GET:
                Popup = popupBuildGet;
                break;
            case POPUP_LIST.LANGUAGE:
                Popup = popupLanguage;
                break;
            case POPUP_LIST.CLOUD_SAVE:
                Popup = popupCloudSave;
                break;
            case POPUP_LIST.BOSS:
                Popup = popupBoss;
                break;
            case POPUP_LIST.ACHIEVEMENT:
                Popup = popupAchievement;
                break;
            case POPUP_LIST.ALBUM_NEWS:
                Popup = popupAlbumNews;
                break;
            case POPUP_LIST.ALBUM:
                Popup = popupAlbum;
                break;
            case POPUP_LIST.INTRO:
                Popup = popupIntro;
                break;
            case POPUP_LIST.REBIRTH_NOTICE:
                Popup = popupRebirthNotice;
                break;
            case POPUP_LIST.STATISTICS:
                Popup = popupStatistics;
                break;
        }

        if (Popup == null)
            return;

        // Marks that a popup is up; CloseLastPopup clears it once the list is empty.
        Defines.backspacePopup = true;

        Popup.Open();

        // Music is lowered while popups are open and set back to 1 in CloseLastPopup.
        UserData.Instance.SetVolumeMusic(0.5f);

        // A non-overlap popup closes every tracked popup that is neither overlap nor locked, so
        // only one such popup stays open at a time.
        if (!Popup.isOverlap)
        {
            var APopups = OpenPopupList.FindAll(APopup =>
            {
                return !APopup.isOverlap && !APopup.isLock;
            });
            if (APopups != null)
                for (var i = 0; i < APopups.Count; ++i)
                {
                    APopups[i].Close();
                    OpenPopupList.Remove(APopups[i]);
                }
        }

        OpenPopupList.Add(Popup);
    }
    /// <summary>
    /// Closes and pops the top popup unless it is locked; a locked top stays and blocks Escape.
    /// Empty input returns at once.
    /// </summary>
    private void CloseLastPopup()
    {
        if (OpenPopupList.Count == 0)
        {
            return;
        }

        var index = OpenPopupList.Count - 1;
        if (!OpenPopupList[index].isLock)
        {
            OpenPopupList[index].Close();
            OpenPopupList.RemoveAt(index);
        }

        // When nothing is left open, the popup flag and full music volume are restored.
        if (OpenPopupList.Count == 0)
        {
            Defines.backspacePopup = false;
            UserData.Instance.SetVolumeMusic(1f);
        }
    }
    /// <summary>
    /// Moves the popup to the top, then reuses CloseLastPopup, which keeps the lock rule and the
    /// empty-list restore. A popup not in the list is added first and then closed the same way.
    /// </summary>
    public void ClosePopup(APopup popup)
    {
        OpenPopupList.Remove(popup);
        OpenPopupList.Add(popup);
        CloseLastPopup();
    }
}
