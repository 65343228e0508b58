/*
 * Field definition filled by CSVData.GetFieldData; the PRICE_KIND names must match the table's
 * price-kind text.
 */
using UnityEngine;

public class FieldBase {
	public enum PRICE_KIND{
		COIN, CONTRACT, RUBY
	}

	public int ID;
	public PRICE_KIND priceKind;
	public int priceValue;
	public string iconName;
	public string iconLockName;
	public string nameKey;
	public string detailKey;
	public int itemLevel;
	public int railSpeed;
}
