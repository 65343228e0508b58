/*
 * Creates one skill row for each BalanceManager.Skill_Key name, using IDs 1 to that count, and
 * only for IDs that have a matching Skill in UserData. The scroll position is reset one frame
 * after the grid layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillListController : MonoBehaviour
{
	public GameObject listPrefab;
	public GameObject parent;
	
	public UIGrid grid;
	public UIScrollView scrollView;

    public List<ListItemSkill> listItem = new List<ListItemSkill>();

    void Start()
    {
        // With 4 key names this builds rows for IDs 1 to 4, so skill IDs are expected to start at
        // 1.
        int count = System.Enum.GetNames(typeof(BalanceManager.Skill_Key)).Length;

        for (int i = 0; i < count; i++)
            MakeList(i+ 1);

        grid.Reposition();
        StartCoroutine(ResetPosition());
    }

    IEnumerator ResetPosition()
    {
        yield return null;
        // We will wait until the enxt frame so all of the recalculations are complete.  
        scrollView.ResetPosition();
    }


    void MakeList(int ID)
    {
        Skill data = UserData.Instance.skillList.Find(Skill => Skill.ID == ID);

        if (data == null)
            return;

		GameObject obj = NGUITools.AddChild(parent, listPrefab);

        ListItemSkill item = obj.GetComponent<ListItemSkill>();

        item.SetData(data);
        listItem.Add(item);
    }

    /// <summary>
    /// Redraws each row from the data it already holds.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < listItem.Count; i++)
            listItem[i].SetData();
    }

}
