/*
 * Holds owned-costume flags; Clone makes a shallow copy, and every field is a value type.
 */
using UnityEngine;

public class Costume {

	public int ID;
	public bool isEquip;
	public bool isBuy;

	public Costume Clone()
	{
		return (Costume)this.MemberwiseClone ();
	}

	}
