/*
 * Drives one ally row. Each frame Update counts down the poison time, repeats the level-up while
 * the button is held, and counts down the coin cooldown, paying out coinPower when it reaches
 * zero. The one level-up button acts for whichever blocking state holds: space costs coins, poison
 * costs rubies after a yes/no popup, and sleep wakes the ally for free. Refresh redraws the labels
 * and picks a BUTTON_STATE in the priority order lock, space, poison, sleep, max level, hire,
 * level up. Costs and payouts go out as broadcast coin or ruby ADD events with signed amounts.
 */
using UnityEngine;
using System;
using System.Collections;

public class ListItemAlly : MonoBehaviour
{
    public UISprite bg;
    public UILabel lb_level;
    public UILabel lb_name;
    public UILabel lb_coinPower;


    public GameObject btn_levelup;
    public GameObject btn_disable;
    public UILabel lb_levelUpCost;
    public UILabel lb_levelUpText;
    public UILabel lb_levelUpPower;
    public UILabel lb_hireText;
    public UILabel lb_lockText;

    public UISprite icon;
    public UISprite icon_cost;
    public UISlider slider;
    public UILabel lb_remainTime;
    public UILabel lb_poisonTime;


    public UISprite icon_coin;
    public TweenAlpha tween_coin;

    public GameObject go_coin;
    public GameObject goCost;
    public GameObject goHire;
    public GameObject goLevelUp;
    public GameObject goLevelMax;
    public GameObject goPoison;
    public GameObject goSpace;
    public GameObject goSleep;
    public GameObject goLock;

    public GameObject goDetail_Poison;
    public GameObject goDetail_Space;
    public GameObject goDetail_Sleep;
    public GameObject goDetail_HireNeed;
    public GameObject goDetail_Lock;
    public GameObject goDetail;
    
    public Ally allyData;

    /// <summary>
    /// Set while the level-up button is pressed. UpdateLevelUp reads it to repeat ClickLevelup, and
    /// every early return in ClickLevelup clears it, so a hold stops at the first click that does
    /// not level up.
    /// </summary>
    private bool isLevelUpHold = false;
    /// <summary>
    /// Seconds left before the next auto-repeat: 0.5 before the first repeat, 0.1 between later
    /// ones, and back to 0.5 on release.
    /// </summary>
    private float pressTime = 0.5f;

    enum BUTTON_STATE
    {
        HIRE,
        LEVEL_UP,
        LEVEL_MAX,
        POISON,
        LOCK,
        SPACE,
        SLEEP,
    }

    public enum EVENT
    {
        HIRE,
        LEVEL_UP,
    }

    void SetButtonState(BUTTON_STATE state)
    {
        // Leaving LEVEL_UP cancels any hold, so auto-repeat cannot fire on a button that now means
        // buy, cure or wake.
        if (state != BUTTON_STATE.LEVEL_UP)
            isLevelUpHold = false;

        goDetail_HireNeed.SetActive(state == BUTTON_STATE.HIRE);
        goDetail.SetActive(state == BUTTON_STATE.LEVEL_UP || state == BUTTON_STATE.LEVEL_MAX);
        goDetail_Poison.SetActive(state == BUTTON_STATE.POISON);
        goDetail_Space.SetActive(state == BUTTON_STATE.SPACE);
        goDetail_Sleep.SetActive(state == BUTTON_STATE.SLEEP);
        goDetail_Lock.SetActive(state == BUTTON_STATE.LOCK);

        goHire.SetActive(state == BUTTON_STATE.HIRE);
        goLevelUp.SetActive(state == BUTTON_STATE.LEVEL_UP);
        goLevelMax.SetActive(state == BUTTON_STATE.LEVEL_MAX);
        goPoison.SetActive(state == BUTTON_STATE.POISON);
        goLock.SetActive(state == BUTTON_STATE.LOCK);
        goSpace.SetActive(state == BUTTON_STATE.SPACE);
        goSleep.SetActive(state == BUTTON_STATE.SLEEP);
        // The cost box stays visible in every state except LEVEL_MAX, lock included.
        goCost.SetActive(state != BUTTON_STATE.LEVEL_MAX);
    }

    void Awake()
    {
        EventManager.AddListener<int>(GameManager.EVENT.RECOMING_TIME, ResumeAPP);
        EventManager.AddListener(GlobalOption.Event.Localize, OnLocalize);

        icon_coin.alpha = 0;
        // At Awake allyData is still null, so this call returns without touching the button;
        // SetData and Refresh apply the real state later.
        SetEnableButtonLevelUp(false);

        UIEventListener.Get(btn_levelup).onClick = ClickLevelup;
        UIEventListener.Get(btn_levelup).onPress = ClickLevelupPress;
    }

    void ClickLevelupPress(GameObject go, bool isPress)
    {
        // onPress fires with true on press and false on release, so the hold flag follows the
        // press, and a release restores the 0.5 s first delay.
        this.isLevelUpHold = isPress;
        if (!isPress)
            pressTime = 0.5f;
    }

    void ResumeAPP(int time)
    {
        if (allyData == null)
            return;
        // The received time is taken off the poison countdown only; remainTime is not changed
        // here.
        allyData.poisonTime -= time;
    }

    /// <summary>
    /// A true value shows the poison state at once; for false the state is left to Refresh, which
    /// works it out again from allyData.
    /// </summary>
    public void SetPoison(bool isPoison)
    {
        if (isPoison)
        {
            SetButtonState(BUTTON_STATE.POISON);
            SetEnableButtonLevelUp(true);
        }
        Refresh();
    }

    public void SetSpace(bool isSpace)
    {
        if (isSpace)
        {
            SetButtonState(BUTTON_STATE.SPACE);
            SetEnableButtonLevelUp(true);
        }
        Refresh();
    }

    public void SetSleep(bool isSleep)
    {
        if (isSleep)
        {
            if (allyData == null)
                return;

            // Sleep is not shown over poison or space, and in those cases the method returns
            // before Refresh.
            if (allyData.isPoison || allyData.isSpace)
                return;

            SetButtonState(BUTTON_STATE.SLEEP);
            SetEnableButtonLevelUp(true);
        }
        Refresh();
    }

    void OnWakeUp()
    {
        if (allyData == null)
            return;

        allyData.isSleep = false;
        Refresh();

        EventManager.Broadcast<int, bool>(CharController.EVENT.SLEEP, allyData.ID, false);
    }

    void FinishPoison()
    {
        if (allyData == null)
            return;

        allyData.isPoison = false;
        Refresh();

        EventManager.Broadcast<int, bool>(CharController.EVENT.POISON, allyData.ID, false);
    }

    void TryBuyMedicine()
    {
        // The ruby check also runs here, so a short balance gets a notice instead of the yes/no
        // popup; BuyMedicine checks again when Yes is pressed.
        if (GetPoisonCost() > UserData.Instance.ruby)
        {
            SceneManager.Instance.noticePopup.Open(NoticePopup.TYPE.Confirm,
                Defines.CSVFormat(Defines.CSV.Game_WantRuby));
            return;
        }

        Defines.Popup(NoticePopup.TYPE.YesOrNo,
            Defines.CSVFormat(Defines.CSV.Game_TryMedicine)).YesFunction = () => BuyMedicine();
    }

    void BuyMedicine()
    {
        if (GetPoisonCost() > UserData.Instance.ruby)
        {
            SceneManager.Instance.noticePopup.Open(NoticePopup.TYPE.Confirm,
                Defines.CSVFormat(Defines.CSV.Game_WantRuby));
            return;
        }

        // A negative amount on the ruby ADD event takes the cost off the balance before the cure.
        EventManager.Broadcast<int>(GameRuby.EVENT.ADD, -GetPoisonCost());

        FinishPoison();
    }

    void BuySpace()
    {
        if (GetSpaceCost() > UserData.Instance.coin)
        {
            SceneManager.Instance.noticePopup.Open(NoticePopup.TYPE.Confirm,
                Defines.CSVFormat(Defines.CSV.Game_WantCoin));
            return;
        }

        EventManager.Broadcast<int>(GameCoin.EVENT.ADD, -GetSpaceCost());
        // isSpace is cleared before SetData, so the re-run of SetPoison, SetSpace, SetSleep and
        // Refresh draws the next state.
        allyData.isSpace = false;
        SetData();

        EventManager.Broadcast<int, bool>(CharController.EVENT.SPACE, allyData.ID, false);
    }

    /// <summary>
    /// The cost is a tenth of the summed levelCost of levels 0 up to level − 1, with integer
    /// division and a floor of 1. Example: level 3 with costs 10, 20 and 40 gives 70 / 10 = 7;
    /// level 0, or any sum below 10, gives 1.
    /// </summary>
    int GetSpaceCost()
    {
        int price = 0;
        for (int i = 0; i < allyData.level; i++)
        {
            price += allyData.GetData(i).levelCost;
        }
        price /= 10;
        if (price <= 0)
            price = 1;

        return price;
    }

    int GetPoisonCost()
    {
        // One ruby for each started 600 s of poison left, clamped to 1..50. Example: 1250 s gives
        // ceil(2.08) = 3, and 40000 s gives 67, capped to 50.
        int cost = Mathf.CeilToInt(allyData.poisonTime / 600f);
        if (cost <= 0)
            cost = 1;
        else if (cost > 50)
            cost = 50;
        return cost;
    }

    void ClickLevelup(GameObject go)
    {
        Defines.PlayCappedSFX("Click", "Click");
        if (allyData == null)
            return;

        // The blocking states are tested in the order space, poison, sleep; each turns the click
        // into its own action and ends any hold.
        if (allyData.isSpace)
        {
            BuySpace();
            isLevelUpHold = false;
            return;
        }

        if (allyData.isPoison)
        {
            TryBuyMedicine();
            isLevelUpHold = false;
            return;
        }

        if (allyData.isSleep)
        {
            OnWakeUp();
            isLevelUpHold = false;
            return;
        }

        if (allyData.levelUpCost > UserData.Instance.coin)
        {
            isLevelUpHold = false;
            return;
        }

        // A levelCost of -1 in the next level's data marks that no further level exists.
        UnitData data = allyData.GetData(allyData.level + 1);
        if (data.levelCost == -1)
        {
            isLevelUpHold = false;
            return;
        }

        // The cost is taken before UpdateData replaces levelUpCost with the next level's cost.
        EventManager.Broadcast<int>(GameCoin.EVENT.ADD, -allyData.levelUpCost);

        int level = allyData.level + 1;
        UpdateData(allyData.GetData(level));
        // Reaching level 1 means a hire from level 0, so the hire events go out instead of
        // LEVEL_UP.
        if (level == 1)
        {
            EventManager.Broadcast<CharAlly.KIND, bool>(CharController.EVENT.HIRE, (CharAlly.KIND)allyData.ID, true);
            EventManager.Broadcast(EVENT.HIRE);
        }
        else
        {
            EventManager.Broadcast<int>(EVENT.LEVEL_UP, allyData.ID);
        }
        Refresh();
    }

    void UpdateData(UnitData data)
    {
        allyData.level = data.level;
        allyData.coinPower = data.coinPower;
        allyData.cooltime = data.coolTime;
        allyData.levelUpCost = data.levelCost;
        allyData.isLive = true;
    }

    void SetNextTime()
    {
        if (allyData == null)
            return;
        // Restarts the coin cooldown from the full cooltime after each payout.
        allyData.remainTime = allyData.cooltime;
    }

    void Update()
    {
        UpdatePoison();
        UpdateLevelUp();
        UpdateGetCoin();
    }

    void GetCoin()
    {
        if (allyData == null)
            return;

        EventManager.Broadcast<int>(CharController.EVENT.GET_COIN, allyData.ID);
        slider.value = 1;
        SetNextTime();
        tween_coin.ResetToBeginning();
        tween_coin.PlayForward();

        // The coin amount is sent 0.6 s later by IE_GetCoin, which reads coinPower at that moment.
        StartCoroutine(IE_GetCoin());
    }
    
    IEnumerator IE_GetCoin()
    {
        yield return new WaitForSeconds(0.6f);
        EventManager.Broadcast<int>(GameCoin.EVENT.ADD, allyData.coinPower);
    }

    void UpdateGetCoin()
    {
        if (allyData == null)
            return;

        if (allyData.isPoison)
            return;
        if (allyData.isSpace)
            return;

        if (!allyData.GetLive())
        {
            return;
        }
        // On reaching zero the time is clamped and GetCoin refills it to cooltime within the same
        // frame, so the slider below reads 1 right after a payout and falls towards 0.
        allyData.remainTime -= Defines.timeUnScale;
        if (allyData.remainTime <= 0f)
        {
            allyData.remainTime = 0;
            slider.value = 0;
            GetCoin();
        }
        lb_remainTime.text = string.Format("{0:F1}s", allyData.remainTime);
        slider.value = allyData.remainTime / allyData.cooltime;
    }

    void UpdatePoison()
    {
        if (allyData == null)
            return;

        if (allyData.isSpace)
            return;
        if (!allyData.isPoison)
            return;

        // The label is drawn before this frame's decrement. When the time reaches zero,
        // FinishPoison clears the flag and broadcasts POISON with false.
        TimeSpan span = Defines.GetRemainTime(allyData.poisonTime + 1);

        string timeString = string.Format(Defines.TimeFormat[0], span.Hours, span.Minutes, span.Seconds);
        lb_poisonTime.text = timeString;

        allyData.poisonTime -= Defines.timeUnScale;
        if (allyData.poisonTime <= 0f)
        {
            allyData.poisonTime = 0;
            FinishPoison();
        }
    }

    void UpdateLevelUp()
    {
        if (allyData == null)
            return;

        if (allyData.isSpace)
            return;
        if (allyData.isPoison)
            return;
        if (allyData.isSleep)
            return;

        if (isLevelUpHold)
        {
            pressTime -= Time.unscaledDeltaTime;

            // After the first 0.5 s of holding, a level-up click repeats every 0.1 s while the
            // press lasts.
            if (pressTime <= 0)
            {
                pressTime = 0.1f;
                ClickLevelup(null);
            }
        }
        // At max level the button is disabled; otherwise it is enabled exactly while coins cover
        // levelUpCost, unless the ally is locked.
        if (allyData.GetData(allyData.level + 1).levelCost == -1)
        {
            SetEnableButtonLevelUp(false);
            return;
        }

        if (UserData.Instance.coin >= allyData.levelUpCost)
            SetEnableButtonLevelUp(true);
        else
            SetEnableButtonLevelUp(false);
    }

    void SetEnableButtonLevelUp(bool enable)
    {
        if (allyData == null)
            return;

        // Lock overrides every caller, so a locked ally's button never takes clicks.
        if (allyData.isLock)
            enable = false;

        btn_disable.SetActive(!enable);
        // The collider is added when missing; turning it off is what blocks clicks, and
        // btn_disable is shown whenever the button is disabled.
        btn_levelup.AddMissingComponent<BoxCollider2D>().enabled = enable;
    }

    public void SetData(Ally data)
    {
        if (data == null)
            return;

        this.allyData = data;

        SetPoison(allyData.isPoison);
        SetSpace(allyData.isSpace);
        SetSleep(allyData.isSleep);
        
        // A remainTime of 0 counts as unset and is filled with cooltime, so a new ally starts on a
        // full cooldown.
        if (allyData.remainTime == 0)
            allyData.remainTime = allyData.cooltime;

        Refresh();
    }

    public void SetData()
    {
        this.SetData(allyData);
    }

    void OnLocalize()
    {
        if (allyData == null)
            return;

        lb_coinPower.text = string.Format("{0:#,##0} ({1}{2})", allyData.coinPower, allyData.cooltime, Defines.GetLocalization(Defines.CSV.Game_Second));

        if (allyData.isLock)
        {
            // The lock text is formatted only while it still contains {0}, using ID − 9, so later
            // localize events leave an already filled string alone.
            if (lb_lockText.text.IndexOf("{0}") != -1)
            {
                this.lb_lockText.text = string.Format(this.lb_lockText.text, (allyData.ID - 9).ToString());
            }
        }
    }

    public void Refresh()
    {

        if (allyData == null)
            return;

        if (allyData.GetLive()) slider.gameObject.SetActive(true);
        else slider.gameObject.SetActive(false);

        #region COMMON

        lb_level.text = string.Format("Lv.{0}", allyData.level);
        // The ID is padded to two digits, e.g. ID 7 gives "pic_staff007".
        icon.spriteName = string.Format("pic_staff0{0:D2}", allyData.ID);
        lb_coinPower.text = string.Format("{0:#,##0} ({1}{2})", allyData.coinPower, allyData.cooltime, Defines.GetLocalization(Defines.CSV.Game_Second));


        if (allyData.isLock)
            Defines.LocalizeLabel(lb_lockText, "Game_HireLock_Detail" + allyData.ID);
        // The cost shown follows the blocking priority: space in coins, poison in rubies, sleep as
        // 0, otherwise the next level's coin cost.
        if (allyData.isSpace)
        {
            lb_levelUpCost.text = string.Format("{0:#,##0}", GetSpaceCost());
            icon_cost.spriteName = "icon_coin_s";
        }
        else if (allyData.isPoison)
        {
            lb_levelUpCost.text = string.Format("{0:#,##0}", GetPoisonCost());
            icon_cost.spriteName = "icon_ruby";
        }
        else if (allyData.isSleep)
        {
            lb_levelUpCost.text = string.Format("{0:#,##0}", 0);
            icon_cost.spriteName = "icon_coin_s";
        }
        else
        {
            lb_levelUpCost.text = string.Format("{0:#,##0}", allyData.levelUpCost);
            icon_cost.spriteName = "icon_coin_s";
        }
        Vector3 pos = lb_levelUpCost.transform.localPosition;
        // The coin icon goes half the label's width plus 10 to the left of the label's x. Example:
        // label at x 50 with width 40 puts the icon at 50 − 20 − 10 = 20.
        pos.x -= (lb_levelUpCost.localSize.x / 2) + 10;
        go_coin.transform.localPosition = pos;

        Defines.LocalizeLabel(lb_name, string.Format(Defines.CSVFormat(Defines.CSV.AllyName), allyData.ID));
        #endregion

        if (allyData.isLock)
        {
            SetEnableButtonLevelUp(false);
            SetButtonState(BUTTON_STATE.LOCK);
            bg.GrayScale(true);
            return;
        }
        if (allyData.isSpace)
        {
            SetButtonState(BUTTON_STATE.SPACE);
            SetEnableButtonLevelUp(true);
            return;
        }

        if (allyData.isPoison)
        {
            SetButtonState(BUTTON_STATE.POISON);
            SetEnableButtonLevelUp(true);
            return;
        }

        if (allyData.isSleep)
        {
            SetButtonState(BUTTON_STATE.SLEEP);
            SetEnableButtonLevelUp(true);
            return;
        }

        UnitData data = allyData.GetData(allyData.level + 1);
        if (data.levelCost == -1 && !allyData.isPoison)
        {
            SetButtonState(BUTTON_STATE.LEVEL_MAX);
            SetEnableButtonLevelUp(false);
            bg.GrayScale(false);
            goCost.SetActive(false);
            return;
        }
        // A next-level level of 0 or 1 means the ally is not yet hired, so the row shows HIRE on a
        // grey background; otherwise it shows LEVEL_UP and the coinPower gain, e.g. 150 − 100
        // shows "+50".
        switch (data.level)
        {
            case 0:
            case 1:
                SetButtonState(BUTTON_STATE.HIRE);
                bg.GrayScale(true);
                break;
            default:
                if (!allyData.isPoison)
                    SetButtonState(BUTTON_STATE.LEVEL_UP);
                bg.GrayScale(false);
                Defines.LocalizeLabel(lb_levelUpText, Defines.CSVFormat(Defines.CSV.Game_LevelUP));
                int power = data.coinPower - allyData.coinPower;
                lb_levelUpPower.text = string.Format("+{0:#,##0}", power);
                break;
        }
    }
}
