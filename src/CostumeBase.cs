/*
 * Describes a costume from the costume table. PRICE_KIND order matters, because CSVData maps price
 * text to a position in this enum.
 */
using UnityEngine;

public class CostumeBase {
	public enum PRICE_KIND{
		COIN, CONTRACT, RUBY
	}

	public int ID;
	public int index;
	public PRICE_KIND priceKind;
	public long priceValue;
	public string spriteName;
	public string iconName;
	public string nameKey;
	public string detailKey;

	public CostumeBase(){
	}

	/// <summary>
	/// CSVData fills instances through the parameterless constructor and sets the fields directly.
	/// </summary>
	public CostumeBase(int id, int index, PRICE_KIND priceKind, long priceValue, string iconName,string spriteName, string nameKey , string detailKey)
	{
		ID = id;
		this.index = index;
		this.priceKind = priceKind;
		this.priceValue = priceValue;
		this.iconName = iconName;
		this.spriteName = spriteName;
		this.nameKey = nameKey;
		this.detailKey = detailKey;
	}
}
