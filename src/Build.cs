/*
 * Holds per-build state; Clone makes a shallow copy, and since every field is a value type, the
 * copy is independent.
 */
using UnityEngine;

public class Build   {

	public int ID;
	public int level;
	public float remainTime;

	public Build Clone()
	{
		return (Build)this.MemberwiseClone ();
	}
}
