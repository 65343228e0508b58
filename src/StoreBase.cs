/*
 * Describes one store item: its kind, product IDs, amount, prices and icon; the constructor fills
 * the in-game fields and SetKind sets the kind from text.
 */
using UnityEngine;

public class StoreBase {
	public enum KIND{
		Coin, Skill1, Skill2, Skill3, Ruby
	}
	public enum PRICE_KIND{
		COIN, CONTRACT, RUBY
	}

	public int ID;
	public KIND Kind;
	public string Android_ID;
	public string iOS_ID;
	public int Count;
	public int Bonus;

	public PRICE_KIND priceKind;
	public int priceValue;
	public int priceCount;
	public string KRW;
	public string USD;
	public string JPY;
	public string CNY;
	public string THB;

	public string iconName;

	public StoreBase(){	}

	public StoreBase(int id, KIND kind, int priceValue, PRICE_KIND priceKind, int priceCount, string sprite)
	{
		ID = id;
		this.Kind = kind;
		this.priceValue = priceValue;
		this.priceKind = priceKind;
		this.priceCount = priceCount;
		this.iconName = sprite;
	}

	public void SetKind(string kind)
	{
		// A name matching no KIND leaves Ruby; the match is exact and case-sensitive, and casting
		// i works because the values run 0 to 4 in name order.
		Kind = KIND.Ruby;
		string[] kinds = System.Enum.GetNames (typeof(KIND));
		for (int i = 0; i < kinds.Length; ++i) {
			if(kind.Equals(kinds[i]))
				Kind = (KIND)i;
		}
	}
}
