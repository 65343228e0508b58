/*
 * Holds per-field progress flags; a new field starts locked, and Clone copies every value field.
 */
using UnityEngine;

public class Field {

	public int ID;
	public bool isClear;
	public bool isHere;
	public bool isLock = true;

	public Field Clone()
	{
		return (Field)this.MemberwiseClone ();
	}
}
