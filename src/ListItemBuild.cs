/*
 * Shows one building row in either buy or sell form. ID 0 marks the buy slot: SetBase and SetData
 * choose the buy cost widgets and buy button for it, and the sell ones for any other ID. The
 * buttons do not trade by themselves; they broadcast BUY or SELL with this row, and a listener
 * elsewhere handles the trade. SetData also sets up a separate ListItemBuildTimer object that
 * counts down data.remainTime every frame, while this row's Update only formats that time;
 * OnDestroy removes the timer object.
 */
using UnityEngine;
using System;
using System.Collections;

public class ListItemBuild : MonoBehaviour
{
    public UISprite bg;
    public UILabel lb_name;
    public UILabel lb_detail;
    public UILabel lb_coinPower;

    public UISprite spr_buy_cost;
    public UILabel lb_buy_cost;
    public UISprite spr_sell_cost;
    public UILabel lb_sell_cost;

    public UISprite icon;

    public BuildBase baseData { get; set; }
    public Build data { get; set; }
    /// <summary>
    /// Separate object that holds the timer; it is created in MakeTimer on first use and reused
    /// when SetData runs again.
    /// </summary>
    GameObject item_timer;

    public GameObject goBuy;
    public GameObject goSell;
    public GameObject goCoin;

    public GameObject btnBuy;
    public GameObject btnSell;

    enum BUTTON_STATE
    {
        BUY,
        SELL,
    }

    public enum EVENT
    {
        BUY,
        SELL,
    }

    public void MakeTimer()
    {
        if (data == null)
            return;

        if (item_timer == null)
            item_timer = new GameObject();
        ListItemBuildTimer timer = NGUITools.AddMissingComponent<ListItemBuildTimer>(item_timer);
        // The timer gets the same Build reference, so the remainTime it counts down is the one
        // ResumeAPP and UpdateCooltime use here.
        timer.data = data;

        timer.gameObject.name = string.Format(this.name + "_" + data.ID);
    }

    void Start()
    {
        EventManager.AddListener<int>(GameManager.EVENT.RECOMING_TIME, ResumeAPP);
        EventManager.AddListener(GlobalOption.Event.Localize, OnLocalize);

        UIEventListener.Get(btnBuy).onClick = ClickBuy;
        UIEventListener.Get(btnSell).onClick = ClickSell;
        SetEnableButton(true);
        // OnLocalize runs one frame after Start, through IE_OnLocalize, rather than at once.
        SetLocalize();
    }

    void OnDestroy()
    {
        if (item_timer != null)
            Destroy(item_timer);
    }

    void ClickBuy(GameObject go)
    {
        if (data == null)
            return;
        EventManager.Broadcast<ListItemBuild>(EVENT.BUY, this);
    }

    void ClickSell(GameObject go)
    {
        if (data == null)
            return;

        EventManager.Broadcast<ListItemBuild>(EVENT.SELL, this);
    }

    void SetEnableButton(bool enable)
    {
        btnBuy.AddMissingComponent<BoxCollider2D>().enabled = enable;
        btnSell.AddMissingComponent<BoxCollider2D>().enabled = enable;
    }

    public void SetBase()
    {
        if (baseData == null)
            return;
        SetBase(baseData);
    }

    public void SetBase(BuildBase baseData)
    {
        this.baseData = baseData;

        Defines.LocalizeLabel(lb_detail, baseData.detailKey);
        Defines.LocalizeLabel(lb_name, baseData.nameKey);
        icon.spriteName = baseData.iconName;
        icon.MakePixelPerfect();

        UISprite sprite;
        UILabel label;

        // ID 0 uses the buy price widgets and the second background, and any other ID the sell
        // ones; a price kind outside the three cases leaves the cost icon unchanged.
        if (baseData.ID == 0)
        {
            sprite = spr_buy_cost;
            label = lb_buy_cost;

            bg.spriteName = "img_list_bg02";
        }
        else
        {
            sprite = spr_sell_cost;
            label = lb_sell_cost;

            bg.spriteName = "img_list_bg01";
        }

        switch (baseData.priceKind)
        {
            case BuildBase.PRICE_KIND.COIN:
                sprite.spriteName = "icon_coin_s";
                break;
            case BuildBase.PRICE_KIND.CONTRACT:
                sprite.spriteName = "icon_contract";
                break;
            case BuildBase.PRICE_KIND.RUBY:
                sprite.spriteName = "icon_ruby";
                break;
        }
        label.text = string.Format("{0:#,##0}", baseData.priceValue);
    }

    public void SetData(Build data)
    {
        this.data = data;
        MakeTimer();

        goCoin.SetActive(data.ID != 0);
        goBuy.SetActive(data.ID == 0);
        goSell.SetActive(data.ID != 0);

        btnBuy.SetActive(data.ID == 0);
        btnSell.SetActive(data.ID != 0);
    }

    public void SetData()
    {
        if (data != null)
            SetData(data);
    }

    public void Refresh()
    {
        SetBase();
        SetData();
        OnLocalize();
    }

    void SetLocalize()
    {
        StartCoroutine(IE_OnLocalize());
    }

    IEnumerator IE_OnLocalize()
    {
        yield return null;
        OnLocalize();
    }

    void OnLocalize()
    {
        if (data == null)
            return;

        if (data.ID == 0)
            return;

        string level = string.Format("Lv.{0} ", data.level);
        // Level 10 or higher shows "Max " in place of the level number.
        if (data.level >= 10)  //Max level
        {
            level = "Max ";
        }
        level = Defines.HexToString(level, "7bda00");

        // The prefix is added only while the name lacks "Lv.", so repeated localize calls do not
        // stack prefixes.
        if (lb_name.text.IndexOf("Lv.") == -1)
            lb_name.text = level + lb_name.text;

        Defines.ColorLabel(lb_detail, "b5762b");
        // The detail text is formatted only while it still holds {0}; once it is filled, later
        // calls return here before lb_coinPower is written.
        if (lb_detail.text.IndexOf("{0}") == -1)
            return;

        int ability = UserData.Instance.GetBuildLevelForPower(data.ID);

        string value = Defines.HexToString(string.Format("{0}", ability), "00ffff");
        lb_detail.text = string.Format(lb_detail.text, value);

        // Income is baseData.coinPower times the level, e.g. 120 × 3 = 360; UpdateCooltime
        // overwrites this label every frame with the formatted time.
        lb_coinPower.text = string.Format("{0:#,##0} ({1}{2})", baseData.coinPower * data.level, data.remainTime,
            Defines.GetLocalization(Defines.CSV.Game_Second));
    }

    void ResumeAPP(int time)
    {
        if (data == null)
            return;
        // The received time is taken off the remainTime that the timer object also counts down.
        data.remainTime -= time;
    }

    void Update()
    {
        UpdateCooltime();
    }

    void UpdateCooltime()
    {
        if (data == null)
            return;
        if (data.ID == 0)
            return;
        
        TimeSpan span = Defines.GetRemainTime(data.remainTime);
        string timeString = string.Format(Defines.TimeFormat[0], span.Hours, span.Minutes, span.Seconds);

        lb_coinPower.text = string.Format("{0:#,##0} ({1})", baseData.coinPower * data.level, timeString);
    }
}
