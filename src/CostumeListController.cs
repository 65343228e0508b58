/*
 * Builds the costume rows at Start, then reacts to the rows' BUY, DRESS and UNDRESS events. Each
 * handler changes the shared UserData costume records, saves, and redraws every row kept in
 * listItem. The listeners are added only after the rows exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The costume tab: one ListItemCostume per CostumeBase. A row's BUY pays the price in the costume's currency (or
/// shows the matching want popup) and broadcasts BUY; DRESS puts the costume on in place of the worn one and UNDRESS
/// takes it off, each followed by CharController's DRESS/UNDRESS. Every change is saved and the rows refreshed.
/// </summary>
public class CostumeListController : MonoBehaviour
{
	public enum EVENT
	{
		BUY,
	}

	public GameObject listPrefab;
	public GameObject parent;

	public UIGrid grid;
	public UIScrollView scrollView;

	List<ListItemCostume> listItem = new List<ListItemCostume>();

	void Start()
	{
		for (int i = 0; i < UserData.Instance.costumeBaseList.Count; i++)
			MakeList(UserData.Instance.costumeBaseList[i]);

		grid.Reposition();
		// The scroll view is reset a frame later, after the grid has been laid out.
		StartCoroutine(ResetPosition());

		EventManager.AddListener<ListItemCostume>(ListItemCostume.EVENT.BUY, OnBuy);
		EventManager.AddListener<ListItemCostume>(ListItemCostume.EVENT.DRESS, OnDress);
		EventManager.AddListener<ListItemCostume>(ListItemCostume.EVENT.UNDRESS, OnUndress);
	}

	IEnumerator ResetPosition()
	{
		yield return null;
		scrollView.ResetPosition();
	}

	void MakeList(CostumeBase baseData)
	{
		GameObject obj = NGUITools.AddChild(parent, listPrefab);
		ListItemCostume item = obj.GetComponent<ListItemCostume>();

		item.SetBase(baseData);

		Costume data = UserData.Instance.costumeList.Find(Costume => Costume.ID == baseData.ID);
		// A costume with no saved record still gets a row from its base data but is not kept in
		// listItem, so Refresh never updates it.
		if (data == null)
			return;

		item.SetData(data);
		listItem.Add(item);
	}

	void OnBuy(ListItemCostume item)
	{
		Defines.PlaySFX("Click");

		long price = item.baseData.priceValue;
		switch (item.baseData.priceKind)
		{
			case CostumeBase.PRICE_KIND.COIN:
				// Each currency compares the balance with the price; when short, the popup shows
				// and nothing is paid or marked bought. For example, a 500 ruby costume with 300
				// rubies held stops at the popup.
				if ((long)UserData.Instance.coin < price)
				{
					Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantCoin));
					return;
				}
				EventManager.Broadcast<long>(GameCoin.EVENT.ADD_LONG, -price);
				break;

			case CostumeBase.PRICE_KIND.CONTRACT:
				if ((int)UserData.Instance.contract < price)
				{
					Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantContract));
					return;
				}
				EventManager.Broadcast<int>(TopUI.EVENT.ADD_CONTRACT, -(int)price);
				break;

			case CostumeBase.PRICE_KIND.RUBY:
				if ((int)UserData.Instance.ruby < price)
				{
					Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantRuby));
					return;
				}
				EventManager.Broadcast<int>(GameRuby.EVENT.ADD, -(int)price);
				break;
		}

		item.data.isBuy = true;

		EventManager.Broadcast(EVENT.BUY);
		Save();
	}

	void OnDress(ListItemCostume item)
	{
		Defines.PlaySFX("Click");

		// Every record is cleared first so only one costume stays equipped; UpdateCostumeEquip
		// then reads the new state before the hero is redrawn on DRESS.
		for (int i = 0; i < UserData.Instance.costumeList.Count; i++)
			UserData.Instance.costumeList[i].isEquip = false;
		item.data.isEquip = true;

		UserData.Instance.UpdateCostumeEquip();
		EventManager.Broadcast(CharController.EVENT.DRESS);
		Save();
	}

	void OnUndress(ListItemCostume item)
	{
		Defines.PlaySFX("Click");

		item.data.isEquip = false;

		UserData.Instance.UpdateCostumeEquip();
		EventManager.Broadcast(CharController.EVENT.UNDRESS);
		Save();
	}

	void Save()
	{
		UserData.Instance.Save(true);
		Refresh();
	}

	public void Refresh()
	{
		// SetData with no argument lets each row take its record again before Refresh redraws it.
		for (int i = 0; i < listItem.Count; i++)
		{
			listItem[i].SetData();
			listItem[i].Refresh();
		}
	}
}
