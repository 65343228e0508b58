/*
 * Tracks one ally unit's level and status flags, and keeps the balance figures for its current
 * level in a UnitData struct exposed through properties. SetData loads those figures from
 * BalanceManager; before it runs, the properties read the struct's default zeros.
 */
using UnityEngine;

public class Ally
{
    public int ID;
    public int level;
    public bool isLive;
    public bool isLock;
    public bool isPoison;
    public bool isSpace;
    public bool isSleep;

    /// <summary>
    /// Because UnitData is a struct held in this field, the setters change only this ally's copy
    /// and leave the balance table untouched.
    /// </summary>
    public float cooltime
    {
        get
        {
            return data.coolTime;
        }
        set
        {
            data.coolTime=value;
        }
    }

    public int coinPower
    {
        get
        {
            return data.coinPower;
        }
        set
        {
            data.coinPower = value;
        }
    }

    public int levelUpCost
    {
        get
        {
            return data.levelCost;
        }
        set
        {
            data.levelCost = value;
        }
    }
    
    public float remainTime;
    public float poisonTime;

    UnitData data;


    /// <summary>
    /// Needs both the live flag and a level above zero, so an ally at level 0 never counts as live.
    /// </summary>
    public bool GetLive()
    {
        if (isLive && level > 0)
        {
            return true;
        }
        return false;
    }

    public void SetData(int ID, int level)
    {
        this.ID = ID;
        this.level = level;
        this.isLive = false;
        
        // Ally ids start at 1 while the key enum counts from 0, so ID 3 looks up key value 2;
        // remainTime then starts at the full cooldown of that level.
        this.data = BalanceManager.GetUnitData((BalanceManager.Ally_Key)(ID - 1), level);
        remainTime = cooltime;

        // Ids of 11 and above are locked here; lower ids leave isLock as it was rather than
        // clearing it.
        if (ID >= 11)
        {
            isLock = true;
        }
    }

	/// <summary>
	/// Looks up the figures for any level without replacing this ally's stored data, e.g. to
	/// preview the next level's cost.
	/// </summary>
	public UnitData GetData(int level) {
		UnitData ud = BalanceManager.GetUnitData ((BalanceManager.Ally_Key)(ID-1), level);
		return ud;
	}

    /// <summary>
    /// The UnitData field is a struct, so the clone gets its own copy of the figures.
    /// </summary>
    public Ally Clone()
    {
        return (Ally)this.MemberwiseClone();
    }
}

public struct UnitData
{
    public int level;
    public int levelCost;
    public int coinPower;
    public float coolTime;

    public UnitData(int level, int levelCost, int coinPower, float coolTime)
    {
        this.level = level;
        this.levelCost = levelCost;
        this.coinPower = coinPower;
        this.coolTime = coolTime;
    }
}
