/*
 * Builds one store row for each StoreBase and re-lays it out each time it is enabled. Every
 * refresh recomputes the amount of each Coin product from the player's current earning rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreListController : MonoBehaviour
{
	public GameObject listPrefab;
	public GameObject parent;

    public UIGrid grid;
    public UIScrollView scrollView;

    List<ListItemStore> storeList = new List<ListItemStore>();
   
    void Start()
    {
        for (int i = 0; i < UserData.Instance.storeBaseList.Count; i++)
            AddBase(UserData.Instance.storeBaseList[i]);
          
        UpdateList();
    }

    void OnEnable()
    {
        UpdateList();
    }

    void UpdateList()
    {
        grid.Reposition();
        StartCoroutine(ResetPosition());

        // Refresh runs in the same frame as the reposition, without waiting for the coroutine.
        Refresh();
    }

    IEnumerator ResetPosition()
    {
        yield return null;
        // We will wait until the enxt frame so all of the recalculations are complete.  
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Estimates coins per hour: the base coinPower times 3600, plus, for each ally with level
    /// above 0, its coinPower times 3600 divided by its cooltime. For example, base 10 gives 36000,
    /// and one ally with coinPower 2 and cooltime 4 adds 1800, for a total of 37800; anything below
    /// 100000 is raised to 100000.
    /// </summary>
    int GetTotalCoin()
    {
        int total = 0;

        total = (int)UserData.Instance.coinPower * 3600;

        int coinPower = 0;
        for(int i=0;i<UserData.Instance.allyList.Count;++i)
        {
            if (UserData.Instance.allyList[i].level <= 0)
                continue;
            coinPower = UserData.Instance.allyList[i].coinPower * 3600;
            coinPower = (int)(coinPower / UserData.Instance.allyList[i].cooltime);
            total += coinPower;
        }

        if (total < 100000)
            return 100000;
        
        return total;
    }

    public void Refresh()
    {
        for(int i=0;i<storeList.Count;++i)
        {
            if (storeList[i].baseData.Kind == StoreBase.KIND.Coin)
            {
                // Overwrites Count on the shared base data so that the row shows the current
                // amount.
                storeList[i].baseData.Count = GetTotalCoin();
            }

            storeList[i].Refresh();
        }
        
    }

    void AddBase(StoreBase data)
    {
		GameObject obj = NGUITools.AddChild(parent, listPrefab);
        ListItemStore item = obj.GetComponent<ListItemStore> ();

        item.SetData(data);
        storeList.Add(item);
    }

}
