/*
 * Builds the ally list UI at startup and keeps each row in sync with game events. Start creates
 * one row per name in BalanceManager.Ally_Key, lays out the grid and resets the scroll view a
 * frame later. It then subscribes to the poison, space, sleep and unlock events. Each handler
 * finds the row by ally ID and forwards the change to it, ignoring IDs that have no row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AllyListController : MonoBehaviour
{
	#region Variable
	public enum EVENT
	{
		UNLOCK,
		POISON,
		SPACE,
		SLEEP,
	}
	public GameObject listPrefab;
	public GameObject parent;
	public UIGrid grid;
	public UIScrollView scrollView;
	
	/// <summary>
	/// Holds only rows that were matched to an Ally in UserData, so event handlers can reach only
	/// those.
	/// </summary>
	private List<ListItemAlly> listItem = new List<ListItemAlly>();

	#endregion
	#region private
	#endregion
	
	#region MonoBehaviour Function
	void Start()
	{
		int keyCount = Enum.GetNames(typeof(BalanceManager.Ally_Key)).Length;
		// Ally IDs are taken as 1 to keyCount, so five enum names give rows for IDs 1 through 5.
		for (int i=0;i<keyCount;i++)
		{
			MakeAlly(i + 1);
		}
		grid.Reposition();
		StartCoroutine(ResetPosition());
		
		EventManager.AddListener<int, bool>(EVENT.POISON, OnPoison);
		EventManager.AddListener<int, bool>(EVENT.SPACE, OnSpace);
		EventManager.AddListener<int, bool>(EVENT.SLEEP, OnSleep);
		EventManager.AddListener<int>(EVENT.UNLOCK, UnLock);
	}
	IEnumerator ResetPosition()
	{
		// Delays the scroll view reset by one frame, until after the grid Reposition done in
		// Start.
		yield return null;
		scrollView.ResetPosition();
	}
	//------------------------------------
	void MakeAlly(int ID)
	{
		GameObject obj = NGUITools.AddChild(parent, listPrefab);
		ListItemAlly listItem = obj.GetComponent<ListItemAlly>();
		Ally data = UserData.Instance.allyList.Find( Ally => Ally.ID == ID);
		// When UserData has no Ally with this ID, the new child is never registered, so later
		// events and Refresh never touch it.
		if (data == null) { return; }
		listItem.SetData(data);
		this.listItem.Add(listItem);
	}
	void OnPoison(int ID, bool isPoison)
	{
		ListItemAlly listItem = this.listItem.Find(ListItemAlly => ListItemAlly.allyData.ID == ID);
		if (listItem == null) { return; }
		listItem.SetPoison(isPoison);
	}
	void OnSpace(int ID, bool isSpace)
	{
		ListItemAlly listItem = this.listItem.Find(ListItemAlly => ListItemAlly.allyData.ID == ID);
		if (listItem == null) { return; }
		listItem.SetSpace(isSpace);
	}
	void OnSleep(int ID, bool isSleep)
	{
		ListItemAlly listItem = this.listItem.Find(ListItemAlly => ListItemAlly.allyData.ID == ID);
		if (listItem == null) { return; }
		listItem.SetSleep(isSleep);
	}
	/// <summary>
	/// Asks every registered row to redraw itself from its own ally data.
	/// </summary>
	public void Refresh()
	{
		for (int i=0;i<listItem.Count; i++)
		{
			listItem[i].SetData();
		}
	}
	
	void UnLock(int fieldID)
	{
		int allyID = -1;
		// Maps field IDs 2 to 6 onto ally IDs 11 to 15, so field 3 unlocks ally 12; any other
		// field ID leaves -1 and returns.
		switch(fieldID)
		{
			case 2: allyID = 11; break;
			case 3: allyID = 12; break;
			case 4: allyID = 13; break;
			case 5: allyID = 14; break;
			case 6: allyID = 15; break;
		}
		if (allyID == -1) { return; }
		ListItemAlly listItem = this.listItem.Find(ListItemAlly => ListItemAlly.allyData.ID == allyID);
		if (listItem == null) { return; }
		// Clears the lock on the shared ally data and then redraws that row.
		listItem.allyData.isLock = false;
		listItem.Refresh();
	}
	#endregion
}
