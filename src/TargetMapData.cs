/*
 * Per-stage values read by BalanceManager.GetMapData from the stage's row of the map table.
 */
using UnityEngine;

public class TargetMapData {
	public int Level;
	public int Coin;
	public int Coin2;
	public int Coin3;
	public int Coin4;
	public int Ruby;
	public int Booster;
	public int Cat;
	public int Bomb;
	public int Poison;
	public int Total;
}
