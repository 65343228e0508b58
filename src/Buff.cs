using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Times the buffs. BUFF_ON puts the skill in UserData.buffList (in place of one with the same ID); each frame the
/// game clock lowers its skilltime, as the time away does, and at 0 the buff leaves the list and BUFF_OFF is
/// broadcast with its kind. The kinds are the skill IDs.
/// </summary>
public class Buff : MonoBehaviour
{
	public enum KIND
	{
		AUTO = 2,
		ZONEUP = 3,
		SPEEDUP = 4,
		BONUSUP = 5,
	}

	public enum EVENT
	{
		BUFF_ON,
		BUFF_OFF,
	}

	void Awake()
	{
		EventManager.AddListener<KIND, Skill>(EVENT.BUFF_ON, OnBuff);
		EventManager.AddListener<int>(GameManager.EVENT.RECOMING_TIME, ResumeAPP);
	}

	void OnBuff(KIND kind, Skill skill)
	{
		UserData.Instance.buffList.RemoveAll(Skill => Skill.ID == skill.ID);
		UserData.Instance.buffList.Add(skill);
	}

	void ResumeAPP(int time)
	{
		for (int i = 0; i < UserData.Instance.buffList.Count; i++)
		{
			UserData.Instance.buffList[i].skilltime -= time;
		}
	}

	void Update()
	{
		List<Skill> buffList = UserData.Instance.buffList;
		float time = Defines.timeUnScale;

		for (int i = buffList.Count - 1; i >= 0; i--)
		{
			Skill skill = buffList[i];
			skill.skilltime -= time;
			if (skill.skilltime > 0)
				continue;

			buffList.Remove(skill);
			EventManager.Broadcast<KIND>(EVENT.BUFF_OFF, (KIND)skill.ID);
		}
	}
}
