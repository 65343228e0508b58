/*
 * Drives the scene's building objects from user data and shop events. Awake numbers the objects by
 * list order, hides them and refreshes them. Start attaches each BuildBase to the object with the
 * same ID and then applies every owned Build. It also subscribes to buy and sell events from
 * BuildListController.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildController : MonoBehaviour
{
	#region Variable
	public List<BuildObject>	buildList = new List<BuildObject>();
	#endregion
	#region private
	#endregion
	
	#region MonoBehaviour Function
	void Awake()
	{
		Init();
	}

	void Init()
	{
		for (int i=0;i<buildList.Count;i++)
		{
			// IDs come from list position, so the first entry is ID 1; reordering buildList
			// changes which base data each object gets.
			buildList[i].ID = i + 1;
			buildList[i].gameObject.SetActive(false);
			buildList[i].Refresh();
		}
	}
	
	void OnEnable()
	{
	
	}
	
	void Start()
	{	
		List<BuildBase> baseList = UserData.Instance.buildBaseList;
		for (int i=0; i<baseList.Count; i++)
		{
			BuildObject buildObject = buildList.Find(BuildObject => BuildObject.ID == baseList[i].ID);
			if (buildObject == null) { continue; }
			buildObject.SetBaseData(baseList[i]);
		}
		
		for (int i=0; i<UserData.Instance.buildList.Count; i++)
		{
			Build data = UserData.Instance.buildList[i];
			SetData(data, false);
		}
		
		EventManager.AddListener<Build>(BuildListController.EVENT.BUY, OnBuy);
		EventManager.AddListener<int>(BuildListController.EVENT.SELL, OnSell);
	}
	
	void OnBuy(Build data)
	{
		// Buy events and SetData match on the attached base data ID, while sell events match on
		// the object's own ID.
		BuildObject buildObject = buildList.Find(BuildObject => BuildObject.baseData.ID == data.ID);
		if (buildObject == null) { return; }
		buildObject.OnBuy(data);
	}
	
	void OnSell(int ID)
	{
		BuildObject buildObject = buildList.Find(BuildObject => BuildObject.ID == ID);
		if (buildObject == null) { return; }
		buildObject.OnSell();
	}
	
	void Refresh()
	{
		
	}			
	
	void SetData(Build data, bool isNew)
	{
		BuildObject buildObject = buildList.Find(BuildObject => BuildObject.baseData.ID == data.ID);
		if (buildObject == null) { return; }
		buildObject.SetData(data);
	}
	#endregion
}
