/*
 * Holds the values of row "1" of the build-pick balance table, filled by
 * BalanceManager.GetBuildPickData; Level and Total come from the columns of the same names.
 */
using UnityEngine;

public class BuildPickData{	
	public int Level;
	
	public int Build1;
	public int Build2;
	public int Build3;
	public int Build4;
	public int Build5;
	public int Build6;
	public int Build7;
	public int Build8;
	public int Build9;
	public int Build10;
	public int Build11;
	public int Build12;
	public int Build13;
	public int Build14;
	public int Build15;
	public int Build16;

	public int Total;	
}
