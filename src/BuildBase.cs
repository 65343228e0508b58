/*
 * Describes one build type read from the build table, with a cooltime shortened by a level that
 * UserData reports.
 */
using UnityEngine;

public class BuildBase {
	public enum PRICE_KIND{
		COIN, CONTRACT, RUBY
	}
	
	public int ID;
	public PRICE_KIND priceKind;
	public int priceValue;
	public bool isShow;

	public int coinPower;

	public int _cooltime;
	/// <summary>
	/// Each read asks UserData for the level for 11 and subtracts that percentage of the raw value,
	/// rounded up. For example, a raw 30 at level 5 gives 30 - ceil(1.5) = 28. The setter stores
	/// the raw value, so the reduction follows the current level.
	/// </summary>
	public int cooltime {
		get{
			int ret = _cooltime;
			int level = UserData.Instance.GetBuildLevelForPower(11);
			ret -= Mathf.CeilToInt(_cooltime * (level * 0.01f));
			return ret;
		}
		set{
			_cooltime = value;
		}
	}
	public string iconName;
	public string buildName;
	public string nameKey;
	public string detailKey;

	
	public BuildBase(){	}
	
	public BuildBase(int id, bool isShow,int coinPower
	                 ,int cooltime, PRICE_KIND priceKind, int priceValue, string iconName,string buildName, string nameKey, string detailKey)
	{
		ID = id;
		this.isShow = isShow;
		this.cooltime = cooltime;
		this.coinPower = coinPower;
		this.priceKind = priceKind;
		this.priceValue = priceValue;
		this.iconName = iconName;
		this.buildName = buildName;
		this.nameKey = nameKey;
		this.detailKey = detailKey;
	}
}
