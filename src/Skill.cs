/*
 * Holds one skill or buff record: SetData fills its balance values for a level from
 * BalanceManager, and Clone gives a shallow copy for saving. SkillData carries one level's values.
 */
using UnityEngine;

public class Skill
{
	public enum KIND
	{
		SKILL,
		AUTO,
		ZONEUP,
		SPEEDUP,
		BONUSUP,
		REBIRTH,
	}

	public int ID;
	public int level;
	public KIND kind;
	public int power;
	public float skilltime;
	public float remainTime;
	public float cooltime;
	public int levelLock;
	public int levelUpCost;

	public SkillData GetData(int level)
	{
		return BalanceManager.GetSkillData((BalanceManager.Skill_Key)(ID - 1), level);
	}

	/// <summary>
	/// 레벨의 밸런스 값을 적용 (remainTime은 유지: 레벨업으로 쿨타임이 다시 시작되지 않음)
	/// </summary>
	public void SetData(int ID, int level)
	{
		this.ID = ID;
		this.level = level;
		// kind and the Skill_Key both use ID - 1, so ID 1 is KIND.SKILL.
		this.kind = (KIND)(ID - 1);

		SkillData data = GetData(level);
		power = data.power;
		skilltime = data.time;
		cooltime = data.coolTime;
		levelLock = data.levelLock;
		levelUpCost = data.levelCost;
	}

	public Skill Clone()
	{
		return (Skill)this.MemberwiseClone();
	}
}

public struct SkillData
{
	public int level;
	public int levelCost;
	public int power;
	public float time;
	public float coolTime;
	public int levelLock;
}
