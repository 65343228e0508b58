/*
 * Builds the building shop list and handles the buy and sell requests raised by its rows, with one
 * row per shown BuildBase or owned Build. Start creates the rows, loads the pick weights and
 * routes row BUY/SELL events to the confirm handlers. The confirm handlers store the row in
 * selectItem and open a popup whose yes callback runs OnBuy or OnSell. Buying draws a building ID
 * by weight, leaving out buildings at maxLevel, and then either unlocks that building or raises
 * its level. Selling refunds the row's price and removes the row. After each change, Refresh
 * recomputes every price from the owned levels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildListController : MonoBehaviour
{
    /// <summary>
    /// Broadcast to other listeners after a purchase (carrying the Build) or a sale (carrying the
    /// sold ID).
    /// </summary>
    public enum EVENT
    {
        BUY,
        SELL,
    }

    public GameObject listPrefab;
    public GameObject parent;
    public UIGrid grid;
    public UIScrollView scrollView;

    /// <summary>
    /// One row per building ID: both AddBase overloads search this list first, so an ID never gets
    /// a second row.
    /// </summary>
    List<ListItemBuild> itemList = new List<ListItemBuild>();

    //  뽑기
    BuildPickData buildPickData;

    /// <summary>
    /// Row whose popup is open; OnBuy and OnSell read it when the yes callback fires, so a newer
    /// confirm replaces it.
    /// </summary>
    ListItemBuild selectItem;
    /// <summary>
    /// Owned builds at or above this level are left out of the draw in GetPickNum.
    /// </summary>
    int maxLevel = 10;

    /// <summary>
    /// Rows for shown base entries come first, then SetData attaches owned builds and creates rows
    /// for owned ones that were hidden; prices are computed only after all rows exist.
    /// </summary>
    void Start()
    {
        for (int i=0;i<UserData.Instance.buildBaseList.Count;i++)
        {
            AddBase(UserData.Instance.buildBaseList[i]);
        }

        for (int i = 0; i < UserData.Instance.buildList.Count; i++)
        {
            SetData(UserData.Instance.buildList[i]);
        }

        //  뽑기
        buildPickData = BalanceManager.GetBuildPickData();
        EventManager.AddListener<ListItemBuild>(ListItemBuild.EVENT.BUY, OnBuyConfirm);
        EventManager.AddListener<ListItemBuild>(ListItemBuild.EVENT.SELL, OnSellConfirm);

        UpdateList();
        UpdatePrice();
    }

    //  뽑기
    int GetPickNum()
    {
        if (buildPickData == null)
        {
            return -1;
        }

        //  최대 레벨
        List<Build> maxCheck = UserData.Instance.buildList.FindAll((Build) => { return Build.level >= maxLevel; });
        List<int> maxCheckID = new List<int>();
        for (int i = 0; i < maxCheck.Count; i++)
        {
            maxCheckID.Add(maxCheck[i].ID);
        }

        //  총합 계산
        int total = buildPickData.Total;
        for (int i = 0; i < maxCheckID.Count; i++)
        {
            switch (maxCheckID[i])
            {
                case 1:     { total -= buildPickData.Build1; }    break;
                case 2:     { total -= buildPickData.Build2; }    break;
                case 3:     { total -= buildPickData.Build3; }    break;
                case 4:     { total -= buildPickData.Build4; }    break;
                case 5:     { total -= buildPickData.Build5; }    break;
                case 6:     { total -= buildPickData.Build6; }    break;
                case 7:     { total -= buildPickData.Build7; }    break;
                case 8:     { total -= buildPickData.Build8; }    break;
                case 9:     { total -= buildPickData.Build9; }    break;
                case 10:    { total -= buildPickData.Build10; }   break;
                case 11:    { total -= buildPickData.Build11; }   break;
                case 12:    { total -= buildPickData.Build12; }   break;
                case 13:    { total -= buildPickData.Build13; }   break;
                case 14:    { total -= buildPickData.Build14; }   break;
                case 15:    { total -= buildPickData.Build15; }   break;
                case 16:    { total -= buildPickData.Build16; }   break;
            }
        }

        //  랜덤 뽑기
        int random = Random.Range(0, total);

        // Start of the current band; a capped ID is skipped without advancing it, so later bands
        // shift down to close the gap.
        int counting = 0;

        if (!maxCheckID.Contains(1))
        {
            if (random >= counting && random < counting + buildPickData.Build1) { return 1; }
            else { counting += buildPickData.Build1; }
        }
        if (!maxCheckID.Contains(2))
        {
            if (random >= counting && random < counting + buildPickData.Build2) { return 2; }
            else { counting += buildPickData.Build2; }
        }
        if (!maxCheckID.Contains(3))
        {
            if (random >= counting && random < counting + buildPickData.Build3) { return 3; }
            else { counting += buildPickData.Build3; }
        }
        if (!maxCheckID.Contains(4))
        {
            if (random >= counting && random < counting + buildPickData.Build4) { return 4; }
            else { counting += buildPickData.Build4; }
        }
        if (!maxCheckID.Contains(5))
        {
            if (random >= counting && random < counting + buildPickData.Build5) { return 5; }
            else { counting += buildPickData.Build5; }
        }
        if (!maxCheckID.Contains(6))
        {
            if (random >= counting && random < counting + buildPickData.Build6) { return 6; }
            else { counting += buildPickData.Build6; }
        }
        if (!maxCheckID.Contains(7))
        {
            if (random >= counting && random < counting + buildPickData.Build7) { return 7; }
            else { counting += buildPickData.Build7; }
        }
        if (!maxCheckID.Contains(8))
        {
            if (random >= counting && random < counting + buildPickData.Build8) { return 8; }
            else { counting += buildPickData.Build8; }
        }
        if (!maxCheckID.Contains(9))
        {
            if (random >= counting && random < counting + buildPickData.Build9) { return 9; }
            else { counting += buildPickData.Build9; }
        }
        if (!maxCheckID.Contains(10))
        {
            if (random >= counting && random < counting + buildPickData.Build10) { return 10; }
            else { counting += buildPickData.Build10; }
        }
        if (!maxCheckID.Contains(11))
        {
            if (random >= counting && random < counting + buildPickData.Build11) { return 11; }
            else { counting += buildPickData.Build11; }
        }
        if (!maxCheckID.Contains(12))
        {
            if (random >= counting && random < counting + buildPickData.Build12) { return 12; }
            else { counting += buildPickData.Build12; }
        }
        if (!maxCheckID.Contains(13))
        {
            if (random >= counting && random < counting + buildPickData.Build13) { return 13; }
            else { counting += buildPickData.Build13; }
        }
        if (!maxCheckID.Contains(14))
        {
            if (random >= counting && random < counting + buildPickData.Build14) { return 14; }
            else { counting += buildPickData.Build14; }
        }
        if (!maxCheckID.Contains(15))
        {
            if (random >= counting && random < counting + buildPickData.Build15) { return 15; }
            else { counting += buildPickData.Build15; }
        }
        if (!maxCheckID.Contains(16))
        {
            if (random >= counting && random < counting + buildPickData.Build16) { return 16; }
            else { counting += buildPickData.Build16; }
        }

        // Reached when every ID is capped or random falls past the last tested band.
        return -1;
    }

    /// <summary>
    /// The contract balance is a whole number read through the int cast; a balance below the
    /// price shows the want-contract notice instead of the popup.
    /// </summary>
    void OnBuyConfirm(ListItemBuild item)
    {
        selectItem = item;

        //  젠코 체크
        if((int)UserData.Instance.contract < item.baseData.priceValue)  //  소수 버림
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantContract));
            return;
        }

        Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_Buy_Detail)).YesFunction = OnBuy;
    }

    /// <summary>
    /// The draw runs first, so when every building is capped, the max-level notice is shown and
    /// nothing is spent.
    /// </summary>
    void OnBuy()
    {
        //  뽑기
        int ID = GetPickNum();
        if (ID == -1)
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Build_LevelMaxAll));
            return;
        }

        //  젠코 체크
        if((int)UserData.Instance.contract < selectItem.baseData.priceValue)    //  소수 버림
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantContract));
            return;
        }

        //  Zenko
        EventManager.Broadcast<int>(TopUI.EVENT.ADD_CONTRACT, -selectItem.baseData.priceValue);

        //  audio
        Defines.PlaySFX("NewsPaper");

        Build data = UserData.Instance.buildList.Find((Build) => { return Build.ID == ID; });

        //  없으면 새롭게 구입 영상 출력 
        if (data == null)
        {
            // A new build starts at level 1; remainTime takes the base cooltime when a base entry
            // exists, otherwise it keeps its default.
            data = new Build();
            data.ID = ID;
            data.level = 1;

            //  start time
            BuildBase buildBase = UserData.Instance.buildBaseList.Find((BuildBase) => { return BuildBase.ID == data.ID; });
            if (buildBase != null)
            {
                data.remainTime = buildBase.cooltime;
            }

            UserData.Instance.buildList.Add(data);

            // Plays the unlock sequence only for newly added builds; level-ups get a text notice
            // instead.
            StartCoroutine(IE_BuildGet(data.ID));
        }
        else
        {
            //  순서
            //  1. 증가
            data.level++;

            // Clamps the level at maxLevel after the increment.
            if (data.level >= maxLevel) { data.level = maxLevel; }

            //  2. 노티스
            string name = Defines.GetLocalization("Name_Build" + data.ID);
            string levelUpLocal = Defines.GetLocalization(Defines.CSVFormat(Defines.CSV.Game_Build_LevelNotice));
            // The localized format receives the building name as {0} and the new level as {1}.
            string text = string.Format(levelUpLocal, name, data.level);
            EventManager.Broadcast<string>(TextNotice.EVENT.CUSTOM_TEXT, text);
        }

        // Creates the row for a newly unlocked ID or updates the existing row before listeners
        // hear BUY and prices are recomputed.
        SetData(data);
        EventManager.Broadcast<Build>(EVENT.BUY, data);
        Refresh();
    }

    /// <summary>
    /// Raises the wall, waits 0.5 seconds, broadcasts BUILD_GET for the ID, then lowers the wall.
    /// </summary>
    IEnumerator IE_BuildGet(int ID)
    {
        EventManager.Broadcast<bool>(GameManager.EVENT.WALL, true);

        yield return new WaitForSeconds(0.5f);

        EventManager.Broadcast<int>(GameManager.EVENT.BUILD_GET, ID);
        EventManager.Broadcast<bool>(GameManager.EVENT.WALL, false);
    }

    void OnSellConfirm(ListItemBuild item)
    {
        selectItem = item;

        Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_Sell_Detail)).YesFunction = OnSell;
    }

    /// <summary>
    /// Hiding the base entry first keeps AddBase(BuildBase) from rebuilding this row later; the
    /// refund is the row's current price, which equals its level for owned rows.
    /// </summary>
    void OnSell()
    {
        if (selectItem == null)
        {
            return;
        }

        selectItem.baseData.isShow = false;

        EventManager.Broadcast<int>(TopUI.EVENT.ADD_CONTRACT, selectItem.baseData.priceValue);

        UserData.Instance.buildList.Remove(selectItem.data);

        EventManager.Broadcast<int>(EVENT.SELL, selectItem.data.ID);

        RemoveList(selectItem);

        Refresh();
    }

    void RemoveList(ListItemBuild item)
    {
        if (item == null)
        {
            return;
        }
        itemList.Remove(item);

        // Moves the row out from under parent before Destroy, which Unity defers to the end of the
        // frame.
        item.transform.parent = gameObject.transform;
        Destroy(item.gameObject);

        UpdateList();
    }

    void OnEnable()
    {
        UpdateList();
    }

    /// <summary>
    /// The grid is repositioned at once, but the scroll view is reset one frame later by the
    /// coroutine.
    /// </summary>
    void UpdateList()
    {
        grid.Reposition();
        StartCoroutine(ResetPosition());
    }

    IEnumerator ResetPosition()
    {
        yield return null;
        scrollView.ResetPosition();
    }

    public void Refresh()
    {
        //  Price
        UpdatePrice();

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Refresh();
        }
    }

    /// <summary>
    /// Each owned row (ID not 0) is priced at its level, and the row with ID 0 is priced at 2 plus
    /// twice the summed levels. Example: owned levels 3 and 2 give prices 3 and 2, and the ID 0 row
    /// costs 2 + 5 × 2 = 12. Without an ID 0 row, no price changes.
    /// </summary>
    void UpdatePrice()
    {
        ListItemBuild baseItem = itemList.Find((ListItemBuild) => { return ListItemBuild.baseData.ID == 0; });
        if (baseItem == null)
        {
            return;
        }

        baseItem.baseData.priceValue = 0;

        int level = 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            // Rows with no Build attached are skipped, so unowned rows keep their base price and
            // add nothing to the sum.
            Build data = itemList[i].data;
            if (data == null || data.ID == 0)
            {
                continue;
            }

            itemList[i].baseData.priceValue = itemList[i].data.level * 1;
            itemList[i].SetBase();
            level += data.level;
        }
        baseItem.baseData.priceValue = 2 + level * 2;
        baseItem.SetBase();
    }

    /// <summary>
    /// A missing row is created only for a level above 0; otherwise data with no row is dropped.
    /// </summary>
    void SetData(Build data)
    {
        ListItemBuild item = itemList.Find((ListItemBuild) => { return ListItemBuild.baseData.ID == data.ID; });
        if (item == null && data.level > 0)
        {
            item = AddBase(data.ID, true);
        }

        if (item == null)
        {
            return;
        }

        item.SetData(data);
    }

    /// <summary>
    /// Returns null for hidden entries and the existing row for a repeated ID; otherwise it adds
    /// the prefab under parent, named by two-digit ID, so 7 becomes "07_build".
    /// </summary>
    ListItemBuild AddBase(BuildBase data)
    {
        if (!data.isShow) { return null; }

        ListItemBuild item = itemList.Find((ListItemBuild) => { return ListItemBuild.baseData.ID == data.ID; });
        if (item != null)
        {
            return item;
        }

        GameObject itemObject = NGUITools.AddChild(parent, listPrefab);
        itemObject.name = string.Format("{0:D2}_build", data.ID);
        item = itemObject.GetComponent<ListItemBuild>();
        item.SetBase(data);
        itemList.Add(item);

        return item;
    }

    /// <summary>
    /// isShow is written before the call because AddBase(BuildBase) returns null for hidden
    /// entries.
    /// </summary>
    ListItemBuild AddBase(int ID, bool isShow)
    {
        ListItemBuild item = itemList.Find((ListItemBuild) => { return ListItemBuild.baseData.ID == ID; });
        if (item != null)
        {
            return item;
        }

        BuildBase baseData = UserData.Instance.buildBaseList.Find((BuildBase) => { return BuildBase.ID == ID; });

        baseData.isShow = isShow;
        item = AddBase(baseData);

        UpdateList();

        return item;
    }
}
