/*
 * Counters and records kept in UserData.statistics and saved with it; ComboController, for one,
 * raises TopCombo whenever a combo passes it.
 */
using UnityEngine;

/// <summary>
/// 통계 (저장됨)
/// </summary>
public class Statistics
{
	public int TotalGetRuby;
	public int TotalContract;
	public int TotalRebirth;
	public int TotalNewsPaper;
	public int TotalGiftBox;
	public int TotalRich;
	public int TotalLuckyBus;
	public int TotalThief;
	public int TotalLotto;
	public int TotalCat;
	public int TotalBoost;
	public int TotalFever;
	public int TotalPoison;
	public int TotalBomb;
	public int TopCombo;
	public int TopLevel;
	public long CoinPerSec;
	public double StartTime;
	public double LastSave;
	public float TotalPlayTime;
	public int LoginCount;
}
