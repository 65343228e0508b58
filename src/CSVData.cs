/*
 * Holds the static store, costume, field and build tables read through CSVReader and builds data
 * objects from single rows. LoadDataAll must run first: each Load method stores its table under
 * the KEY name, which is also the file-path suffix, and the Get methods index those caches
 * directly. Rows are found by an ID turned into a string, or for the store by the STORE_KEY name,
 * and columns by the names of the matching *_VALUE enum. Price-kind text is turned into each base
 * class's PRICE_KIND by name. Although the class derives from MonoBehaviour, every member is
 * static.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CSVData : MonoBehaviour {



		/// <summary>
		/// Table files are named by appending a KEY name to this prefix.
		/// </summary>
		static string path = "CSV/Data/Beggar Table - ";
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> StoreList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> CostumeList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> BuildList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static Dictionary<string, Dictionary<string, Dictionary<string, object>>> FieldList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

	public static void LoadDataAll() {
		LoadPriceData (KEY.Store);
		LoadCostumeData (KEY.Costume);
		LoadFieldData (KEY.Field);
		LoadBuildData (KEY.Build);
	}
		public enum KEY {
			Store,
			Costume,
			Field,
			Build
		}
		public enum STORE_KEY{
			/// <summary>
			/// Both name and number matter: GetPriceData uses the name as the row key and the
			/// number as the ID, so Coin reads row "Coin" and gets ID 10.
			/// </summary>
			Tier1=1,Tier2,Tier3,Tier4,Tier5,Coin=10,SKill1=11,SKill2=12
		}
		/// <summary>
		/// Names must match the store table's column headers.
		/// </summary>
		public enum STORE_VALUE{
			Name,Android_ID,iOS_ID,Kind,Count,Bonus,KRW,USD,JPY,CNY,THB
		}
	/// <summary>
	/// Returns -1 when the field table has not been loaded, whereas GetCostumeCount throws in that
	/// case; otherwise it returns the row count.
	/// </summary>
	public static int GetFieldCount() {
		if (!FieldList.ContainsKey (KEY.Field.ToString())) {
			return -1;
		}
		return FieldList [KEY.Field.ToString ()].Count;
	}
	public static void LoadFieldData(KEY key)
	{
		string strNum = key.ToString ();
		FieldList [strNum] = CSVReader.ReadForDictionary (path + strNum);
	}
	public static FieldBase GetFieldData(int ID)
	{
		string _key = KEY.Field.ToString ();
		Dictionary<string,Dictionary<string,object>> data = FieldList [_key];
		
		FieldBase temp = new FieldBase ();
		
		string key = ID.ToString ();
		// A null table gives back a FieldBase with default values and ID 0, while a missing row
		// for ID throws KeyNotFoundException.
		if (data != null) {
			temp.ID = ID;

			temp.itemLevel = ObjectToInt (data [key] [FIELD_VALUE.ItemLevel.ToString ()]);
			temp.railSpeed = ObjectToInt (data [key] [FIELD_VALUE.RailSpeed.ToString ()]);
			// The cell is passed as text so it can be matched against the PRICE_KIND names.
			temp.priceKind = GetFieldPriceKind (data [key] [FIELD_VALUE.PriceKind.ToString ()].ToString ());
			temp.priceValue = ObjectToInt (data [key] [FIELD_VALUE.PriceValue.ToString ()]);
			temp.iconName = data [key] [FIELD_VALUE.IconName.ToString ()].ToString ();
			temp.iconLockName = data [key] [FIELD_VALUE.IconLockName.ToString ()].ToString ();
		
			temp.nameKey = data [key] [FIELD_VALUE.NameKey.ToString ()].ToString ();
			temp.detailKey = data [key] [FIELD_VALUE.DetailKey.ToString ()].ToString ();
		}
		return temp;
	}
	/// <summary>
	/// Compares the text, case-sensitively, with each enum name in declaration order and casts the
	/// matching position back to the enum. This works because the PRICE_KIND values run 0, 1, 2
	/// with no explicit numbers. Text that matches nothing falls back to COIN.
	/// </summary>
	static FieldBase.PRICE_KIND  GetFieldPriceKind(string kind)
	{

		string[] pricekinds = Enum.GetNames (typeof(FieldBase.PRICE_KIND));
		for (int i = 0; i < pricekinds.Length; ++i) {
			if(kind.Equals(pricekinds[i]))
				return (FieldBase.PRICE_KIND)i;
		}
		return FieldBase.PRICE_KIND.COIN;
	}
	/// <summary>
	/// The ID column is not read, because the method argument supplies the ID.
	/// </summary>
	public enum FIELD_VALUE{
		ID,ItemLevel, RailSpeed, PriceKind,PriceValue,IconName, IconLockName, NameKey, DetailKey
	}
	
		public static void LoadBuildData(KEY key)
		{
			string strNum = key.ToString ();
			BuildList [strNum] = CSVReader.ReadForDictionary (path + strNum);
		}
		public static BuildBase GetBuildData(int ID)
		{
			string _key = KEY.Build.ToString ();
			Dictionary<string,Dictionary<string,object>> data = BuildList [_key];
			
			BuildBase temp = new BuildBase ();
			
			string key = ID.ToString ();

			if (data != null) {
				temp.ID = ID;
				temp.coinPower = ObjectToInt (data [key] [BUILD_VALUE.CoinPower.ToString ()]);
				// Assigns through the cooltime setter, so the raw table value is stored and the
				// level reduction is applied only when the value is read.
				temp.cooltime = ObjectToInt (data [key] [BUILD_VALUE.Cooltime.ToString ()]);
				temp.priceKind = GetBuildPriceKind (data [key] [BUILD_VALUE.PriceKind.ToString ()].ToString ());
				temp.priceValue = ObjectToInt (data [key] [BUILD_VALUE.PriceValue.ToString ()]);
				temp.iconName = data [key] [BUILD_VALUE.IconName.ToString ()].ToString();
				temp.buildName = data [key] [BUILD_VALUE.SpriteName.ToString ()].ToString ();
				temp.nameKey = data [key] [BUILD_VALUE.NameKey.ToString ()].ToString ();
				temp.detailKey = data [key] [BUILD_VALUE.DetailKey.ToString ()].ToString ();
			}
			return temp;
		}
		static BuildBase.PRICE_KIND  GetBuildPriceKind(string kind)
		{

		string[] pricekinds = Enum.GetNames (typeof(BuildBase.PRICE_KIND));
		for (int i = 0; i < pricekinds.Length; ++i) {
			if(kind.Equals(pricekinds[i]))
				return (BuildBase.PRICE_KIND)i;
		}

			// Unlike the field and costume lookups, an unknown build price kind becomes CONTRACT.
			return BuildBase.PRICE_KIND.CONTRACT;
		}
		public enum BUILD_VALUE{
			ID,CoinPower, Cooltime, PriceKind,PriceValue,IconName, SpriteName, NameKey, DetailKey
		}
		public static int GetCostumeCount() {
			// Throws KeyNotFoundException if the costume table has not been loaded.
			return CostumeList [KEY.Costume.ToString ()].Count;
		}
		public static void LoadCostumeData(KEY key)
		{
			string strNum = key.ToString ();
			CostumeList [strNum] = CSVReader.ReadForDictionary (path + strNum);
		}
		public static CostumeBase GetCostumeData(int ID)
		{
			string _key = KEY.Costume.ToString ();
			Dictionary<string,Dictionary<string,object>> data = CostumeList [_key];
			
			CostumeBase temp = new CostumeBase ();
			
			string key = ID.ToString ();
			if (data != null) {
				temp.ID = ID;

				temp.index = ObjectToInt (data [key] [COSTUME_VALUE.Index.ToString ()]);
				temp.priceKind = GetPriceKind (data [key] [COSTUME_VALUE.Kind.ToString ()].ToString ());
				// Parsed as long with no float fallback, so "1.5" or an empty cell gives 0.
				temp.priceValue = ObjectToLong (data [key] [COSTUME_VALUE.Price.ToString ()]);
				temp.iconName = data [key] [COSTUME_VALUE.IconName.ToString ()].ToString ();
				temp.spriteName = data [key] [COSTUME_VALUE.SpriteName.ToString ()].ToString ();
				temp.nameKey = data [key] [COSTUME_VALUE.NameKey.ToString ()].ToString ();
				temp.detailKey = data [key] [COSTUME_VALUE.DetailKey.ToString ()].ToString ();
			}
			return temp;
		}
		static CostumeBase.PRICE_KIND  GetPriceKind(string kind)
		{

		string[] pricekinds = Enum.GetNames (typeof(CostumeBase.PRICE_KIND));
		for (int i = 0; i < pricekinds.Length; ++i) {
			if(kind.Equals(pricekinds[i]))
				return (CostumeBase.PRICE_KIND)i;
		}

			return CostumeBase.PRICE_KIND.COIN;
		}
		public enum COSTUME_VALUE{
			ID,Index,Kind,Price,IconName,SpriteName,NameKey, DetailKey
		}
		public static void LoadPriceData(KEY key)
		{
			string strNum = key.ToString ();
			StoreList [strNum] = CSVReader.ReadForDictionary (path + strNum);
		}
		/// <summary>
		/// key selects the table in StoreList, and LoadDataAll loads only Store there, so any other
		/// KEY value throws.
		/// </summary>
		public static StoreBase GetPriceData(KEY key ,STORE_KEY priceKey)
		{
			Dictionary<string,Dictionary<string,object>> data = StoreList [key.ToString ()];
			
			StoreBase temp = new StoreBase();
			
			// Store rows are keyed by the STORE_KEY name, such as "Tier1", not by a number.
			string strNum = priceKey.ToString ();
			if (data != null) {
				temp.ID = (int)priceKey;
				temp.Android_ID = data [strNum] [STORE_VALUE.Android_ID.ToString ()].ToString ();
				
				temp.iOS_ID = data [strNum] [STORE_VALUE.iOS_ID.ToString ()].ToString ();
				temp.SetKind(     data [strNum] [STORE_VALUE.Kind.ToString ()].ToString());
				temp.Count =  ObjectToInt (data [strNum] [STORE_VALUE.Count.ToString ()]);
				temp.Bonus =  ObjectToInt (data [strNum] [STORE_VALUE.Bonus.ToString ()]);
				
				// Each currency column is kept as the table's text, with no parsing.
				temp.KRW = data [strNum] [STORE_VALUE.KRW.ToString ()].ToString ();
				temp.USD = data [strNum] [STORE_VALUE.USD.ToString ()].ToString ();
				temp.JPY = data [strNum] [STORE_VALUE.JPY.ToString ()].ToString ();
				temp.CNY = data [strNum] [STORE_VALUE.CNY.ToString ()].ToString ();
				temp.THB = data [strNum] [STORE_VALUE.THB.ToString ()].ToString ();
				// Every store entry gets this same icon, whatever its row.
				temp.iconName = "pic_shop_ruby";
			}
			return temp;
		}


	/// <summary>
	/// Parses as an int first and, when that gives 0, falls back to a truncated float, so "3.9"
	/// gives 3 and bad text gives 0.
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
	private static float ObjectToFloat(object obj)
	{
		float ret = 0.0f;
		float.TryParse (obj.ToString(), out ret);
		return ret;
	}
	/// <summary>
	/// A failed parse yields 0, with no decimal fallback.
	/// </summary>
	private static long ObjectToLong(object obj)
	{
		long ret = 0;
		long.TryParse (obj.ToString(), out ret);
		return ret;
	}
}
