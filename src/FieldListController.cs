/*
 * Builds the map list with one row for each FieldBase, then applies saved Field data to the row
 * whose ID matches. When a row sends MOVE, that row is marked current, input is blocked with WALL
 * true, and CHANGE_FIELD goes to both FieldController and TargetController; FieldController's
 * FADE_IN later lifts the wall. TICKET_BUY checks coins and starts a boss for a map not yet
 * cleared. UNLOCK marks a map cleared, unlocks the next ID, notifies the ally list and moves
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldListController : MonoBehaviour
{
    public enum EVENT
    {
        UNLOCK,
    }

    public GameObject listPrefab;
	public GameObject parent;

    public UIGrid grid;
    public UIScrollView scrollView;

    /// <summary>
    /// Rows are kept in the order of fieldBaseList.
    /// </summary>
    List<ListItemField> itemList = new List<ListItemField>();

    void Start()
    {
        for (int i = 0; i < UserData.Instance.fieldBaseList.Count; i++)
            AddBase(UserData.Instance.fieldBaseList[i]);

        for (int i = 0; i < UserData.Instance.fieldList.Count; i++)
            SetData(UserData.Instance.fieldList[i]);
        
        EventManager.AddListener<int>(EVENT.UNLOCK, OnUnLock);

        EventManager.AddListener<ListItemField>(ListItemField.EVENT.MOVE, OnMove);
        EventManager.AddListener<ListItemField>(ListItemField.EVENT.TICKET_BUY, OnBuy);
        EventManager.AddListener(FieldController.EVENT.FADE_IN, OnMoveFinish);

        UpdateList();
    }

    void OnEnable()
    {
        UpdateList();
    }

    void UpdateList()
    {
        grid.Reposition();
        // The scroll reset waits one frame so that the grid layout has settled first.
        StartCoroutine(ResetPosition());
    }

    IEnumerator ResetPosition()
    {
        yield return null;
        // We will wait until the enxt frame so all of the recalculations are complete.  
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Afterwards only the chosen row has isHere set.
    /// </summary>
    void OnMove(ListItemField item)
    {
        item.data.isHere = true;
        item.SetData();

        List<ListItemField> nolist = itemList.FindAll(delegate(ListItemField ListItemField)
        {
            return ListItemField != item;
        });

        for (int i = 0; i < nolist.Count; i++)
        {
            nolist[i].data.isHere = false;
            nolist[i].SetData();
        }

        // The wall stays up until FieldController broadcasts FADE_IN, which it does at once when
        // the target map is already current.
        EventManager.Broadcast(GameManager.EVENT.WALL, true);

        EventManager.Broadcast<int>(FieldController.EVENT.CHANGE_FIELD, item.data.ID);
        EventManager.Broadcast<int>(TargetController.EVENT.CHANGE_FIELD, item.data.ID);
    }

    void OnMoveFinish()
    {
        EventManager.Broadcast(GameManager.EVENT.WALL, false);
    }

    void OnBuy(ListItemField item)
    {
        // Compares the price against the coin count cast to long.
        if(item.baseData.priceValue > (long)UserData.Instance.coin)
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantCoin));
            return;
        }

        // Only an uncleared map starts a boss; for a cleared map nothing further happens here.
        if(!item.data.isClear)
            EventManager.Broadcast(GameManager.EVENT.BOSS, item.data.ID);
    }

    void OnUnLock(int ID)
    {
        ListItemField currentItem = itemList.Find(ListItemField => ListItemField.data.ID == ID);
        currentItem.data.isClear = true;
        currentItem.Refresh();

        // The next map is found by ID + 1, so clearing map 3 unlocks map 4. The last map has no
        // next row, so only its own row changes.
        ListItemField nextItem = itemList.Find(ListItemField => ListItemField.data.ID == currentItem.data.ID +1);
        if (nextItem != null)
        {
            nextItem.data.isLock = false;
            nextItem.SetData();
        }

        EventManager.Broadcast<int>(AllyListController.EVENT.UNLOCK,currentItem.data.ID); 

        // Moves the player onto the map that was just cleared.
        OnMove(currentItem);
    }

    public void Refresh()
    {
        for (int i = 0; i < itemList.Count; i++)
            itemList[i].Refresh();
    }

    void AddBase(FieldBase baseData)
    {
		GameObject obj = NGUITools.AddChild(parent, listPrefab);
        ListItemField item = obj.GetComponent<ListItemField>();

        item.SetBase(baseData);
        itemList.Add(item);
    }

    void SetData(Field data)
    {
        ListItemField item = itemList.Find(delegate(ListItemField ListItemField)
        {
            return ListItemField.baseData.ID == data.ID;
        });

        // Saved data with no matching base row is ignored.
        if (item == null)
            return;

        item.SetData(data);
    }
}
