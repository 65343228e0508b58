/*
 * Holds a saveable snapshot of UserData: CopyFrom fills it from the live data, and CopyTo writes a
 * loaded snapshot back, filling default lists for a new game and applying the balance values
 * again. Outgoing list items come from their Clone methods; incoming items are handed over as they
 * are.
 */
using System;
using System.Collections.Generic;
using ScottGarland;

/// <summary>
/// 저장 데이터 (UserData <-> JsonFx)
/// </summary>
public class SaveData
{
	public string userID;
	public string homeName;
	public double serverTime;
	public string TotalCoin;
	public int ruby;
	public long coin;
	public int contract;

	public bool isFBLike;
	public bool isReview;
	public bool isNoAds;
	public bool isNoAds1;
	public bool isIntro;
	public bool isNotification = true;

	public int rebirth;
	public int rebirthPoint;
	public string lastUpdate;

	public List<Skill> buffList = new List<Skill>();
	public List<Ally> allyList = new List<Ally>();
	public List<Skill> skillList = new List<Skill>();
	public List<Costume> costumeList = new List<Costume>();
	public List<Field> fieldList = new List<Field>();
	public List<Build> buildList = new List<Build>();
	public List<Album> albumList = new List<Album>();
	public List<Achievement> achievement = new List<Achievement>();
	public Statistics statistics = new Statistics();

	public void CopyFrom(UserData data)
	{
		userID = data.userID;
		homeName = data.homeName;
		serverTime = data.serverTime;
		// TotalCoin is a BigInteger in UserData and is kept here as its decimal string.
		TotalCoin = data.TotalCoin.ToString();
		ruby = data.ruby;
		coin = data.coin;
		contract = data.contract;

		isFBLike = data.isFBLike;
		isReview = data.isReview;
		isNoAds = data.isNoAds;
		isNoAds1 = data.isNoAds1;
		isIntro = data.isIntro;
		isNotification = data.isNotification;

		rebirth = data.rebirth;
		rebirthPoint = data.rebirthPoint;
		lastUpdate = data.lastUpdate;

		buffList = data.buffList.ConvertAll(Skill => Skill.Clone());
		allyList = data.allyList.ConvertAll(Ally => Ally.Clone());
		skillList = data.skillList.ConvertAll(Skill => Skill.Clone());
		costumeList = data.costumeList.ConvertAll(Costume => Costume.Clone());
		fieldList = data.fieldList.ConvertAll(Field => Field.Clone());
		buildList = data.buildList.ConvertAll(Build => Build.Clone());
		albumList = data.albumList.ConvertAll(Album => Album.Clone());
		achievement = data.achievement.ConvertAll(Achievement => Achievement.Clone());
		// statistics is assigned as the same object, not cloned like the lists.
		statistics = data.statistics;
	}

	public void CopyTo(UserData data)
	{
		data.userID = userID;
		data.homeName = homeName;
		data.serverTime = serverTime;
		// A missing or empty TotalCoin loads as 0.
		data.TotalCoin = new BigInteger(string.IsNullOrEmpty(TotalCoin) ? "0" : TotalCoin);
		data.ruby = ruby;
		data.coin = coin;
		data.contract = contract;

		data.isFBLike = isFBLike;
		data.isReview = isReview;
		data.isNoAds = isNoAds;
		data.isNoAds1 = isNoAds1;
		data.isIntro = isIntro;
		data.isNotification = isNotification;

		data.rebirth = rebirth;
		data.rebirthPoint = rebirthPoint;
		data.lastUpdate = lastUpdate ?? string.Empty;
		if (statistics != null) data.statistics = statistics;

		// 새 게임, 환생 후: 기본 목록
		if (skillList.Count == 0)
		{
			// Skill IDs run from 1 to the number of Skill_Key values, matching Skill.GetData's ID
			// - 1 mapping; only ID 1 starts at level 1.
			for (int i = 1; i <= Enum.GetValues(typeof(BalanceManager.Skill_Key)).Length; i++)
				skillList.Add(new Skill { ID = i, level = (i == 1) ? 1 : 0 });
		}
		if (allyList.Count == 0)
		{
			for (int i = 1; i <= Enum.GetValues(typeof(BalanceManager.Ally_Key)).Length; i++)
			{
				Ally ally = new Ally();
				ally.SetData(i, 0);
				allyList.Add(ally);
			}
		}
		if (fieldList.Count == 0)
		{
			// With 3 fields, field 1 is current and cleared, field 2 is unlocked and field 3 is
			// locked.
			for (int i = 1; i <= CSVData.GetFieldCount(); i++)
				fieldList.Add(new Field { ID = i, isHere = i == 1, isClear = i == 1, isLock = i > 2 });
		}
		if (!buildList.Exists(Build => Build.ID == 0))
			buildList.Insert(0, new Build { ID = 0, level = 1 });
		// Every costume ID from 1 to GetCostumeCount gets a record if the save lacks it.
		for (int i = 1; i <= CSVData.GetCostumeCount(); i++)
		{
			if (!costumeList.Exists(Costume => Costume.ID == i))
				costumeList.Add(new Costume { ID = i });
		}

		// 밸런스 값 다시 적용 (SetData가 지우는 상태는 되돌림)
		for (int i = 0; i < skillList.Count; i++)
			skillList[i].SetData(skillList[i].ID, skillList[i].level);
		// The three fields are read before SetData and written back after it, so only the level's
		// balance values change.
		for (int i = 0; i < allyList.Count; i++)
		{
			Ally ally = allyList[i];
			bool isLive = ally.isLive;
			bool isLock = ally.isLock;
			float remainTime = ally.remainTime;
			ally.SetData(ally.ID, ally.level);
			ally.isLive = isLive;
			ally.isLock = isLock;
			ally.remainTime = remainTime;
		}

		// UserData's lists are cleared and refilled rather than replaced, so any reference to
		// those list objects sees the loaded content.
		data.buffList.Clear();
		data.buffList.AddRange(buffList);
		data.allyList.Clear();
		data.allyList.AddRange(allyList);
		data.skillList.Clear();
		data.skillList.AddRange(skillList);
		data.costumeList.Clear();
		data.costumeList.AddRange(costumeList);
		data.fieldList.Clear();
		data.fieldList.AddRange(fieldList);
		data.buildList.Clear();
		data.buildList.AddRange(buildList);
		data.albumList.Clear();
		data.albumList.AddRange(albumList);

		// 기본 업적(ResetData)에 저장된 상태를 덮어씀
		for (int i = 0; i < achievement.Count; i++)
		{
			// A saved Id not among the defaults is appended.
			int index = data.achievement.FindIndex(Achievement => Achievement.Id == achievement[i].Id);
			if (index >= 0) data.achievement[index] = achievement[i];
			else data.achievement.Add(achievement[i]);
		}

		data.skill = null;
		// The equipped costume is worked out again from the loaded costume list.
		data.UpdateCostumeEquip();
	}
}
