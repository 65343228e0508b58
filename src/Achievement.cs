/// <summary>
/// Holds one achievement's identifier, kind and completion and claim flags, and derives display
/// text and a coin reward from them. TransID maps either family of platform codes to the same local
/// number. That number is formatted into the name and detail templates returned by
/// Defines.CSVFormat, so those lookups need Id in its numbered form. GetRewardCount depends only on
/// kind.
/// </summary>
public class Achievement
{
	public Achievement()
	{
	}

	public Achievement(string id, KiwiCommon.ACHIEVEMENT_KIND kind, bool complete)
	{
		this.Id = id;
		this.Id = this.TransID(id);
		this.kind = kind;
		this.isComplete = complete;
	}

	public string GetName()
	{
		// Fills the template's first placeholder with Id, so an Id of "3" puts 3 into that slot of
		// the name text.
		return string.Format(Defines.CSVFormat(Defines.CSV.Achievement_Name), new object[]
		{
			this.Id
		});
	}

	public string GetDescription()
	{
		return string.Format(Defines.CSVFormat(Defines.CSV.Achievement_Detail), new object[]
		{
			this.Id
		});
	}

	/// <summary>
	/// Copies every field except isReward, which keeps its current value.
	/// </summary>
	private void CopyFrom(Achievement data)
	{
		this.Id = data.Id;
		// Replaces the raw copy made just above with the translated number, so Id ends as "5"
		// whether data.Id is "beggar.a5" or already "5".
		this.Id = this.TransID(data.Id);
		this.kind = data.kind;
		this.isComplete = data.isComplete;
	}

	public Achievement Clone()
	{
		// Shallow copy that copies all four fields, isReward included.
		return (Achievement)base.MemberwiseClone();
	}

	public string TransID(string id)
	{
		// Both code families map to the same numbers, so "PLAY_ACHIEVEMENT_ID_07" and "beggar.a7"
		// each give "7".
		switch (id)
		{
		case "PLAY_ACHIEVEMENT_ID_01":
			return "1";
		case "PLAY_ACHIEVEMENT_ID_02":
			return "2";
		case "PLAY_ACHIEVEMENT_ID_03":
			return "3";
		case "PLAY_ACHIEVEMENT_ID_04":
			return "4";
		case "PLAY_ACHIEVEMENT_ID_05":
			return "5";
		case "PLAY_ACHIEVEMENT_ID_06":
			return "6";
		case "PLAY_ACHIEVEMENT_ID_07":
			return "7";
		case "PLAY_ACHIEVEMENT_ID_08":
			return "8";
		case "PLAY_ACHIEVEMENT_ID_09":
			return "9";
		case "PLAY_ACHIEVEMENT_ID_10":
			return "10";
		case "PLAY_ACHIEVEMENT_ID_11":
			return "11";
		case "PLAY_ACHIEVEMENT_ID_12":
			return "12";
		case "PLAY_ACHIEVEMENT_ID_13":
			return "13";
		case "PLAY_ACHIEVEMENT_ID_14":
			return "14";
		case "PLAY_ACHIEVEMENT_ID_15":
			return "15";
		case "PLAY_ACHIEVEMENT_ID_16":
			return "16";
		case "PLAY_ACHIEVEMENT_ID_17":
			return "17";
		case "PLAY_ACHIEVEMENT_ID_18":
			return "18";
		case "PLAY_ACHIEVEMENT_ID_19":
			return "19";
		case "PLAY_ACHIEVEMENT_ID_20":
			return "20";
		case "beggar.a1":
			return "1";
		case "beggar.a2":
			return "2";
		case "beggar.a3":
			return "3";
		case "beggar.a4":
			return "4";
		case "beggar.a5":
			return "5";
		case "beggar.a6":
			return "6";
		case "beggar.a7":
			return "7";
		case "beggar.a8":
			return "8";
		case "beggar.a9":
			return "9";
		case "beggar.a10":
			return "10";
		case "beggar.a11":
			return "11";
		case "beggar.a12":
			return "12";
		case "beggar.a13":
			return "13";
		case "beggar.a14":
			return "14";
		case "beggar.a15":
			return "15";
		case "beggar.a16":
			return "16";
		case "beggar.a17":
			return "17";
		case "beggar.a18":
			return "18";
		case "beggar.a19":
			return "19";
		case "beggar.a20":
			return "20";
		}

		// Any other input comes back unchanged, including an Id that is already numeric, so
		// translating twice gives the same result.
		return id;
	}

	public int GetRewardCount()
	{
		// Rewards fall into three tiers of 10, 20 and 30, so LEVEL_100 gives 20 and BUILD_BUY_5
		// gives 30.
		switch (this.kind)
		{
		case KiwiCommon.ACHIEVEMENT_KIND.COIN_1000:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.COIN_1000000:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.COIN_100000000:
			return 30;
		case KiwiCommon.ACHIEVEMENT_KIND.LEVEL_10:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.LEVEL_100:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.LEVEL_200:
			return 30;
		case KiwiCommon.ACHIEVEMENT_KIND.ALLY_1:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.ALLY_10:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.COMBO_100:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.COMBO_1000:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.EVENT_THIEF_1:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.EVENT_LOTTO_1:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.EVENT_RICH_1:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.EVENT_BOMB_10:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.EVENT_CAT_10:
			return 10;
		case KiwiCommon.ACHIEVEMENT_KIND.COSTUME_BUY_1:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.FIELD_BUY_1:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.REBIRTH_1:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_1:
			return 20;
		case KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_5:
			return 30;
		}

		// Kinds not listed above earn nothing.
		return 0;
	}

	public string Id;

	public bool isComplete;

	/// <summary>
	/// No constructor sets this flag, so it starts false.
	/// </summary>
	public bool isReward;

	public KiwiCommon.ACHIEVEMENT_KIND kind;
}
