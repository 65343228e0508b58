/*
 * Recycles prefab instances. Every instance ever created stays in one list and carries a
 * PoolObject flag marking whether it is in use. GetObject hands out the first free instance,
 * matching the current prefab by name when isOnePrefab is false, and creates a new one only when
 * none is free. DeActive hides an instance and parks it under the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {

	public GameObject prefabs;

	public Transform parent;

	public int firstCount;

	private List<GameObject> list = new List<GameObject>();

	public bool isOnePrefab = true;

	public List<GameObject> prefabList = new List<GameObject>();

	public void Initialize()
	{
		// Prewarms the pool. If prefabs is null, CreateObject returns null and nothing is added.
		for (int i = 0; i < firstCount; i++) {
			DeActive(CreateObject());
		}
	}

	public List<GameObject> GetList()
	{
		return list;
	}

	public int GetCount(bool isActive = false)
	{
		if (isActive == false) {
			return list.Count;
		} else {
			int count = 0;
			for (int i = 0; i < list.Count; i++) {
				if (list[i].AddMissingComponent<PoolObject>().isActive == true) {
					count++;
				}
			}
			
			return count;
		}
	}

	public void SetPrefab(string name)
	{
		GameObject go = prefabList.Find(GameObject => GameObject.name == name);
		if (go != null) {
			prefabs = go;
		}
	}

	public GameObject GetObject(bool isActive = true)
	{
		foreach (GameObject go in list) {
			PoolObject poolObject = go.AddMissingComponent<PoolObject>();
			if(poolObject != null)
			{
				// Every instance visited is moved under parent here, including ones still in use,
				// before its flag is checked.
				poolObject.transform.parent = parent;
				if (poolObject.isActive == false) {
					if(isOnePrefab)
					{
						Active(poolObject.gameObject, isActive);
						return poolObject.gameObject;
					}
					else
					{
						if(prefabs.name == poolObject.gameObject.name)
						{
							Active(poolObject.gameObject, isActive);
							return poolObject.gameObject;
						}
					}
				}
			}
		}
		// This runs when no free instance matches. It returns null if no prefab is set, because
		// Active ignores objects that are not in the list.
		GameObject newGO = CreateObject();
		Active(newGO, isActive);
		return newGO;
	}

	GameObject CreateObject()
	{
		if (prefabs == null)
			return null;

		GameObject newGO = (GameObject)GameObject.Instantiate(prefabs);

		// Instantiate adds a (Clone) suffix to the name. Restoring the prefab name lets GetObject
		// match instances to the current prefab by name.
		newGO.name = prefabs.name;
		PoolObject poolObject = newGO.AddMissingComponent<PoolObject>();
		poolObject.scale = newGO.transform.localScale;
		
		if (parent != null) 
		{
			newGO.transform.parent = parent;
			newGO.transform.localScale = poolObject.scale;
		}
		
		list.Add(newGO);

		return newGO;
	}

	public void Active(int i)
	{
		if (list[i] != null) {
			Active(list[i]);
		}
	}

	public void Active(GameObject go, bool isActive = true)
	{
		if (list.Contains(go)) {
			go.transform.parent = parent;
			PoolObject poolObject = go.AddMissingComponent<PoolObject> ();
			go.transform.localScale = poolObject.scale;
			// The flag is set even when isActive is false, so a hidden instance still counts as in
			// use and is not handed out again.
			poolObject.isActive = true;

			go.SetActive (isActive);
		}
	}

	public void DeActive(int i)
	{
		if (list[i] != null) {
			DeActive(list[i]);
		}
	}

	public void DeActiveAll()
	{
		for (int i = 0; i < list.Count; i++) {
			if( list[i] != null) {
				DeActive(i);
			}
		}
	}

	public void DeActive(GameObject go)
	{
		if (list.Contains (go)) {
			go.SetActive(false);

			go.transform.parent = gameObject.transform;

			go.GetComponent<PoolObject>().isActive = false;
		}
	}
}
