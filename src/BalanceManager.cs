/*
 * Loads balance tables from CSV files into static nested dictionaries and turns single rows into
 * typed data objects. LoadDataAll, or the single Load methods, fills four caches: one table per
 * ally key, one per skill key, one map table and one build-pick table. Each table is stored under
 * its enum name or fixed key, and that same string is appended to the shared path to name the
 * file. The Get methods then pick a row by a number turned into a string, read columns named after
 * the matching *_Value enum members, and convert each cell with the private parsing helpers. A Get
 * called before its table is loaded throws KeyNotFoundException from the dictionary indexer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BalanceManager {
	/// <summary>
	/// Each member name is appended to path to name a skill table file and is also that table's
	/// cache key, so renaming a member changes which file is loaded.
	/// </summary>
	public enum Skill_Key{
		Skill1,Skill2,Skill3,Skill4,Skill5,Skill6,
	}
	/// <summary>
	/// Names must match the skill table's column headers exactly, since GetSkillData looks columns
	/// up by the ToString of these members.
	/// </summary>
	public enum Skill_Value{
		Level,LevelCost,Power,Time,Cooltime,LevelLock
	}

	/// <summary>
	/// Plays the same role as Skill_Key for the fifteen ally tables loaded by LoadDataAll.
	/// </summary>
	public enum Ally_Key{
		Ally1,Ally2,Ally3,Ally4,Ally5,Ally6,Ally7,Ally8,Ally9,Ally10,Ally11,Ally12,Ally13,Ally14,Ally15,
	}
	public enum Ally_Value{
		Level,LevelCost,Power,Cooltime
	}

	/// <summary>
	/// Members name the columns of the build-pick table read by GetBuildPickData.
	/// </summary>
	public enum BuildPick_Value{
		Level,
		Build1,
		Build2,
		Build3,
		Build4,
		Build5,
		Build6,
		Build7,
		Build8,
		Build9,
		Build10,
		Build11,
		Total
	}
	/// <summary>
	/// Members name the columns of the map table, in which each stage is one row.
	/// </summary>
	public enum Map_Value{
		Level,
		Coin,
		Coin2,
		Coin3,
		Coin4,
		Ruby,
		Booster,
		Cat,
		Bomb,
		Poison,
		Total
	}


	static string path = "CSV/Balance/Beggar Balance3 - B_";
		/// <summary>
		/// The outer key is the table name, the middle key is the row key from the CSV, and the
		/// inner key is the column header; cell values stay raw objects until they are parsed on
		/// read.
		/// </summary>
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> AllyDataList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> SkillDataList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();	
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> MapDataList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> BuildPickDataList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		/// <summary>
		/// Load order does not matter, because each call writes its own cache entry and overwrites
		/// any earlier load of that table.
		/// </summary>
		public static void LoadDataAll()
		{
			foreach (Ally_Key _key in Enum.GetValues (typeof(Ally_Key))) {
				LoadAllyData (_key);
			}

			foreach (Skill_Key _key in Enum.GetValues (typeof(Skill_Key))) {
				LoadSkillData (_key);
			}

			LoadMapData ();
			LoadBuildPickData ();
		}
	public static void LoadBuildPickData()
	{
		string key = "BuildPick";
		BuildPickDataList [key] = CSVReader.ReadForDictionary (path + key);
	}
	public static BuildPickData GetBuildPickData()
	{
		string key = "BuildPick";
		
		Dictionary<string,Dictionary<string,object>> data = BuildPickDataList [key];
		string strNum = "1";

		BuildPickData temp = new BuildPickData ();
		// If the cached table is null, the object comes back with every field 0, while a missing
		// row or column throws KeyNotFoundException instead.
		if (data != null) {
			temp.Level = ObjectToInt (data [strNum] [BuildPick_Value.Level.ToString ()]);
		
			temp.Build1 = ObjectToInt (data [strNum] [BuildPick_Value.Build1.ToString ()]);
			temp.Build2 = ObjectToInt (data [strNum] [BuildPick_Value.Build2.ToString ()]);
			temp.Build3 = ObjectToInt (data [strNum] [BuildPick_Value.Build3.ToString ()]);
			temp.Build4 = ObjectToInt (data [strNum] [BuildPick_Value.Build4.ToString ()]);
			temp.Build5 = ObjectToInt (data [strNum] [BuildPick_Value.Build5.ToString ()]);
			temp.Build6 = ObjectToInt (data [strNum] [BuildPick_Value.Build6.ToString ()]);
			temp.Build7 = ObjectToInt (data [strNum] [BuildPick_Value.Build7.ToString ()]);
			temp.Build8 = ObjectToInt (data [strNum] [BuildPick_Value.Build8.ToString ()]);
			temp.Build9 = ObjectToInt (data [strNum] [BuildPick_Value.Build9.ToString ()]);
			temp.Build10 = ObjectToInt (data [strNum] [BuildPick_Value.Build10.ToString ()]);
			temp.Build11 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);
			temp.Build12 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);
			temp.Build13 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);
			temp.Build14 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);
			temp.Build15 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);
			temp.Build16 = ObjectToInt (data [strNum] [BuildPick_Value.Build11.ToString ()]);


			temp.Total = ObjectToInt (data [strNum] [BuildPick_Value.Total.ToString ()]);
		}
		return temp;
	}
	public static void LoadMapData()
	{
		string key = "Map";
		MapDataList [key] = CSVReader.ReadForDictionary (path + key);
	}
	public static TargetMapData GetMapData(int stage)
	{
		string key = "Map";
		
		Dictionary<string,Dictionary<string,object>> data = MapDataList [key];
		// The stage number is the row key, so stage 3 reads row "3", and a stage with no row
		// throws.
		string strNum = stage.ToString();
		
		TargetMapData temp = new TargetMapData ();
		if (data != null) {
			temp.Coin = ObjectToInt (data [strNum] [Map_Value.Coin.ToString ()]);
			temp.Coin2 = ObjectToInt (data [strNum] [Map_Value.Coin2.ToString ()]);
			temp.Coin3 = ObjectToInt (data [strNum] [Map_Value.Coin3.ToString ()]);
			temp.Coin4 = ObjectToInt (data [strNum] [Map_Value.Coin4.ToString ()]);
			temp.Ruby = ObjectToInt (data [strNum] [Map_Value.Ruby.ToString ()]);
			temp.Booster = ObjectToInt (data [strNum] [Map_Value.Booster.ToString ()]);
			temp.Cat = ObjectToInt (data [strNum] [Map_Value.Cat.ToString ()]);
			temp.Bomb = ObjectToInt (data [strNum] [Map_Value.Bomb.ToString ()]);
			temp.Poison = ObjectToInt (data [strNum] [Map_Value.Poison.ToString ()]);

			temp.Total = ObjectToInt (data [strNum] [Map_Value.Total.ToString ()]);
		}
		return temp;
	}

	public static void LoadSkillData(Skill_Key key)
	{
		string strNum = key.ToString ();
		SkillDataList [strNum] = CSVReader.ReadForDictionary (path + strNum);
	}
	public static int GetSkillLevelCount(Skill_Key key)
	{
		// Counts every row in the table and subtracts two, so a table with 12 rows reports 10.
		return SkillDataList [key.ToString ()].Count - 2;
	}
	public static int GetAllyLevelCount(Ally_Key key)
	{
		return AllyDataList [key.ToString ()].Count - 2;
	}
	/// <summary>
	/// The level becomes the row key, so level 4 reads row "4"; time and cooltime keep their
	/// fractions through ObjectToFloat, while the other columns are truncated to int.
	/// </summary>
	public static SkillData GetSkillData(Skill_Key key , int level)
	{
		Dictionary<string,Dictionary<string,object>> data = SkillDataList [key.ToString ()];
		SkillData temp;
		temp = new SkillData ();
		
		string strNum = level.ToString();
		
		if (data != null) {
			temp.level = ObjectToInt (data [strNum] [Skill_Value.Level.ToString ()]);
			temp.power = ObjectToInt(data [strNum] [Skill_Value.Power.ToString ()]);
			temp.levelCost = ObjectToInt(data [strNum] [Skill_Value.LevelCost.ToString ()]);
			temp.time = ObjectToFloat(data [strNum] [Skill_Value.Time.ToString ()]);
			temp.coolTime = ObjectToFloat(data [strNum] [Skill_Value.Cooltime.ToString ()]);
			temp.levelLock = ObjectToInt(data [strNum] [Skill_Value.LevelLock.ToString ()]);
			
		}
		return temp;
	}
	

	public static void LoadAllyData(Ally_Key key)
	{
		string strNum = key.ToString ();
		AllyDataList [strNum] = CSVReader.ReadForDictionary (path + strNum);
	}
	public static UnitData GetUnitData(Ally_Key key , int level)
	{
		Dictionary<string,Dictionary<string,object>> data = AllyDataList [key.ToString ()];

		string strNum = level.ToString();
		
		UnitData temp;
		temp = new UnitData ();
		if (data != null) {
			temp.level = ObjectToInt (data [strNum] [Ally_Value.Level.ToString ()]);
			// The Power column is stored as coinPower.
			temp.coinPower = ObjectToInt(data [strNum] [Ally_Value.Power.ToString ()]);
			temp.levelCost = ObjectToInt(data [strNum] [Ally_Value.LevelCost.ToString ()]);
			temp.coolTime = ObjectToFloat(data [strNum] [Ally_Value.Cooltime.ToString ()]);
		}
		return temp;
	}

	/// <summary>
	/// Tries an integer parse first; a result of 0, whether from a failed parse or a real zero,
	/// falls back to a float parse truncated toward zero. So "2.5" gives 2, "-1.7" gives -1, and
	/// unparsable text gives 0. A null cell throws on ToString.
	/// </summary>
	private static int ObjectToInt(object obj)
	{
		int ret = 0;
		int.TryParse (obj.ToString(), out ret);
		
		if (ret == 0){
			float temp = 0.0f;
			if (float.TryParse (obj.ToString (), out temp)) {
				ret = (int)temp;
			}
		}
		
		return ret;
	}
	/// <summary>
	/// Unparsable text yields 0, because TryParse sets the out value to 0 when it fails.
	/// </summary>
	private static float ObjectToFloat(object obj)
	{
		float ret = 0.0f;
		float.TryParse (obj.ToString(), out ret);
		return ret;
	}
	private static long ObjectToLong(object obj)
	{
		long ret = 0;
		long.TryParse (obj.ToString(), out ret);
		return ret;
	}
}
