/*
 * Fills the achievement popup each time it is enabled. Every achievement gets a row, either reused
 * by Id or created from listPrefab under the grid. The grid then repositions and resets the scroll
 * view. Rows are never removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAchievement : APopup
{
    public GameObject btn_close;
    public GameObject listPrefab;
    public UIGrid grid;
    public UIScrollView scrollView;

    private List<ListAchievement> itemList = new List<ListAchievement>();

    void Awake()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
    }

    void ClickClose(GameObject go)
    {
        ClosePopup();
    }

    private void UpdatePosition()
    {
        // The callback is set before Reposition so the scroll view resets after the grid has laid
        // out.
        grid.onReposition = OnReposition;
        grid.Reposition();
    }

    void OnReposition()
    {
        scrollView.ResetPosition();
    }

    void OnEnable()
    {
        for (int i = 0; i < UserData.Instance.achievement.Count; i++)
    	{  		
            UpdateList(i, UserData.Instance.achievement[i]);
    	}

        UpdatePosition();
    }

    private void UpdateList(int index, Achievement data)
    {
        if (data == null)
        {
            return;
        }

        // 빈칸을 앞으로 땡기기위해 리워드받은녀석들은 뒤로 우선순위를 부여했다.
        int sortGroup = 0;
        if (data.isReward == true)
        {
            sortGroup = 1;
        }

        // Rewarded rows get the prefix mission_1 and others mission_0, with the index padded to
        // three digits: an unrewarded row at index 7 is mission_0_007.
        string name = string.Format("mission_{0}_{1:D3}", sortGroup, index);

        ListAchievement item = null;
        
        item = itemList.Find((ListAchievement) => { return ListAchievement.data.Id == data.Id; });

        if (item != null)
        {
            item.SetData(data);
            item.gameObject.name = name;
            return;
        }

        var go = NGUITools.AddChild(this.grid.gameObject, this.listPrefab);
        go.name = name;

        item = go.GetComponent<ListAchievement>();

        item.SetData(data);

        itemList.Add(item);
    }
}
