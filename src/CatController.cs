/*
 * Spawns cats from a pool in response to the MAKE event, allowing at most MaxCat at a time. Each
 * cat takes the lowest free position slot. It is returned to the pool when its Finish callback
 * fires. Reaching five and ten live cats triggers album broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatController : MonoBehaviour
{
	#region Variable
	public enum EVENT
	{
		MAKE,
	}
	public static int MaxCat = 10;
	public PoolManager pool;
	private List<CharCat> catList = new List<CharCat>();
	#endregion
	#region private
	#endregion
	
	#region MonoBehaviour Function
	void Start()
	{
		catList.Clear();
		EventManager.AddListener<int>(EVENT.MAKE, MakeCat);
	}
	
	void MakeCat(int coinPower)
	{		
		// Requests made while the cap is reached are dropped.
		if (catList.Count >= MaxCat) { return; }
		
		GameObject obj = pool.GetObject(true);
		CharCat cat = obj.GetComponent<CharCat>();
		cat.transform.localPosition = Vector3.zero;
		cat.SetPos(GetBlankPos());
		catList.Add(cat);
		cat.Finish = FinishAction;
		cat.Play(coinPower);
		
		// These broadcasts repeat on every spawn while the count stays at or above the threshold.
		if (catList.Count >= 5) { EventManager.Broadcast(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.CAT5); }
		if (catList.Count >= 10) { EventManager.Broadcast(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.CAT10); }
	}
	
	int GetBlankPos()
	{
		// Scans slots 0 to MaxCat-1 for the lowest index not used by a live cat; for example, with
		// slots 0 and 2 taken it returns 1.
		for (int i=0;i<MaxCat;i++)
		{
			if (catList.Find(CharCat => CharCat.posIndex == i) == null)
			{
				return i;
			}
		}
		return -1;
	}
	void FinishAction(CharCat cat)
	{
		// Removing the cat from catList frees its slot for GetBlankPos and lowers the count
		// checked against MaxCat.
		pool.DeActive(cat.gameObject);
		catList.Remove(cat);
	}
	#endregion
}
