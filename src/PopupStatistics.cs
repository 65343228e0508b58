/*
 * Lists lifetime statistics in a scrolling grid. On each OnEnable, SetData builds StatisticsData
 * entries from UserData and UpdateList turns each one into a row. UpdatePosition then lays out the
 * grid and resets the scroll view. Rows are kept in itemList and matched by ID, so reopening the
 * popup reuses existing rows and only updates their text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupStatistics : APopup
{ 
	public GameObject btn_close;
	public GameObject listPrefab;
	public UIGrid grid;
	public UIScrollView scrollView;
	/// <summary>
	/// The row components created so far, searched by ID.
	/// </summary>
	List<ListStatistics> itemList = new List<ListStatistics>();

	List<StatisticsData> dataList = new List<StatisticsData>();

	void Awake()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
	}

	void SetData()
	{
		// The coin total is passed through text: it is parsed as a long and regrouped with
		// thousand separators when parsing succeeds.
		string coin = UserData.Instance.TotalCoin.ToString();
		long convert = 0;

		if(long.TryParse(coin, out convert))
			coin = string.Format("{0:#,##0}", convert);

		// The coin value is already a string, and a numeric format has no effect on a string
		// argument, so it is shown as it was formatted above.
		dataList.Add(new StatisticsData(1, "Statistics_Name1", string.Format("{0:#,##0}", coin)));  
		dataList.Add(new StatisticsData(2, "Statistics_Name2", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalGetRuby))); 
		dataList.Add(new StatisticsData(3, "Statistics_Name3", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalContract))); 
		dataList.Add(new StatisticsData(4, "Statistics_Name4", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalRebirth))); 
		dataList.Add(new StatisticsData(5, "Statistics_Name5", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalNewsPaper))); 
		dataList.Add(new StatisticsData(6, "Statistics_Name6", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalGiftBox))); 
		dataList.Add(new StatisticsData(7, "Statistics_Name7", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalRich))); 
		dataList.Add(new StatisticsData(8, "Statistics_Name8", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalLuckyBus))); 
		dataList.Add(new StatisticsData(9, "Statistics_Name9", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalThief))); 
		dataList.Add(new StatisticsData(10, "Statistics_Name10", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalLotto))); 
		dataList.Add(new StatisticsData(11, "Statistics_Name11", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalCat))); 
		dataList.Add(new StatisticsData(12, "Statistics_Name12", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalBoost))); 
		dataList.Add(new StatisticsData(13, "Statistics_Name13", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalFever))); 
		dataList.Add(new StatisticsData(14, "Statistics_Name14", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalPoison)));
		dataList.Add(new StatisticsData(15, "Statistics_Name15", string.Format("{0:#,##0}", UserData.Instance.statistics.TotalBomb)));
		dataList.Add(new StatisticsData(16, "Statistics_Name16", string.Format("{0:#,##0}", UserData.Instance.statistics.TopCombo)));
		dataList.Add(new StatisticsData(17, "Statistics_Name17", string.Format("{0:#,##0}", UserData.Instance.statistics.TopLevel))); 
		dataList.Add(new StatisticsData(18, "Statistics_Name18", string.Format("{0:#,##0}", UserData.Instance.statistics.CoinPerSec))); 
		// The start time is shown as year.month.day, with no leading zero on the day.
		dataList.Add(new StatisticsData(19, "Statistics_Name19", string.Format("{0:yyyy.MM.d}", Defines.GetTimeNow(UserData.Instance.statistics.StartTime))));
		System.TimeSpan ts = Defines.GetRemainTime(UserData.Instance.statistics.TotalPlayTime);
		// Play time is split into days, hours and minutes for the shared time template.
		dataList.Add(new StatisticsData(20, "Statistics_Name20", string.Format(Defines.TimeFormat[2], ts.Days, ts.Hours, ts.Minutes)));
		dataList.Add(new StatisticsData(22, "Statistics_Name22", string.Format("{0:#,##0}", UserData.Instance.statistics.LoginCount))); 

	}

	void ClickClose(GameObject go)
	{
		ClosePopup();
	}
		
	void UpdatePosition()
	{
		// The callback resets the scroll view only after the grid has placed its rows.
		grid.onReposition = OnReposition;
		grid.Reposition();
	}

	void OnReposition()
	{
		scrollView.ResetPosition();
	}

	void OnEnable()
	{
		// SetData appends to dataList, and UpdateList keys rows by ID. An entry whose ID is
		// already shown updates that row instead of adding one, and later entries with the same ID
		// win.
		SetData();
		for (int i = 0; i < dataList.Count; ++i)
		{
			UpdateList(dataList[i]);
		}

		UpdatePosition();
	}

	public void UpdateList(StatisticsData data)
	{
		if(data == null)
			return ;

		ListStatistics ui = null;

		// The ID lookup decides between updating an existing row and creating a new one.
		ui = itemList.Find(ListStatistics => ListStatistics.ID == data.ID);

		if(ui != null)
		{
			ui.SetData(data.ID ,data.namekey, data.value);
			return;
		}

		GameObject go = NGUITools.AddChild(grid.gameObject, listPrefab);
		// Row names use two-digit IDs, so ID 5 becomes statistic05.
		go.name = string.Format("statistic{0:D2}",  data.ID);
		ui = go.GetComponent<ListStatistics>();

		ui.SetData(data.ID, data.namekey, data.value);
		itemList.Add(ui);

	}

}
