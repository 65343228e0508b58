/*
 * Holds one player's whole game state as a lazily created singleton and persists it as a JSON
 * string in ObscuredPrefs under the USER_DATA key. LoadAll first fills the static catalog lists
 * through SetList, then Load resets every field, reads the stored JSON and copies it back through
 * a SaveData object. Save goes the other way: it updates login statistics, serializes a SaveData
 * snapshot and writes it to prefs. Cloud save and load results come back as events registered once
 * in Init. The remaining members are derived values such as level, coin power, costume bonus and
 * rebirth points, all computed from the skill, ally, build and costume lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using JsonFx.Json;
using ScottGarland;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Game code reaches this class only through Instance, so every screen sees the same lists and
/// counters.
/// </summary>
public class UserData
{
    /// <summary>
    /// Stays null until the first read of Instance, which creates the object and calls Init once.
    /// </summary>
    private static UserData instance = null;
    public static UserData Instance
    {
        get
        {
            // Init runs only on this creation path, so the cloud event listeners are added a
            // single time.
            if (instance == null)
            {
                instance = new UserData();
                instance.Init();
            }
            return instance;
        }
    }

    //유저 로그인 아이디
    public string userID = string.Empty;
    public string homeName;

    public double serverTime;

    /// <summary>
    /// Arbitrary-precision total kept as a BigInteger; ResetData replaces it with a fresh zero
    /// value rather than mutating it.
    /// </summary>
    public BigInteger TotalCoin = new BigInteger("0");
    /// <summary>
    /// Currency counters use the anti-cheat Obscured types, which keep the value encoded in memory
    /// but convert implicitly to plain numbers.
    /// </summary>
    public ObscuredInt ruby = 0;
    public ObscuredLong coin = 0;
    public ObscuredInt contract = 0;

    public bool isFBLike;
    public bool isReview;
    public bool isNoAds;
    public bool isNoAds1;
    public bool isIntro;

    public int rebirth = 0;
    public ObscuredInt rebirthPoint = 0;
    /// <summary>
    /// When set, both Save overloads return before writing anything to prefs. ResetData clears it
    /// at the start of every Load.
    /// </summary>
    public bool isHacking = false;
    /// <summary>
    /// Cached reference to the skill with ID 1, filled lazily by level and coinPower. Rebirth and
    /// ResetData set it back to null because they rebuild skillList.
    /// </summary>
    public Skill skill;

    public ObscuredFloat clientVersion = 0;

    public bool isNotification = true;

    /// <summary>
    /// Receives the description string from a successful cloud save.
    /// </summary>
    public string lastUpdate = string.Empty;

    /// <summary>
    /// Per-player progress lists, filled from the saved JSON by SaveData.CopyTo. ResetData empties
    /// them all, and Rebirth empties only fields, buffs, allies and skills.
    /// </summary>
    public List<Skill> buffList = new List<Skill>();
    public List<Ally> allyList = new List<Ally>();
    public List<Skill> skillList = new List<Skill>();
    public List<Costume> costumeList = new List<Costume>();
    public List<Field> fieldList = new List<Field>();
    public List<Build> buildList = new List<Build>();
    public List<Album> albumList = new List<Album>();
    public List<Achievement> achievement = new List<Achievement>();
    public Statistics statistics = new Statistics();

    /// <summary>
    /// Player level is the level of skill ID 1. It returns 1 while skillList is still empty, for
    /// example before any save data has been copied in.
    /// </summary>
    public ObscuredInt level
    {
        get
        {
            if (skillList.Count == 0) return 1;
            if (skill == null) skill = skillList.Find((Skill Skill) => { return Skill.ID == 1; });
            ObscuredInt ret = skill.level;
            return ret;
        }
    }
    /// <summary>
    /// Coin power is the power of skill ID 1 plus the building bonus for build 9. Example: skill
    /// power 5 with build 9 at level 2 gives 5 + 2*20 = 45.
    /// </summary>
    public ObscuredInt coinPower
    {
        get
        {
            if (skillList.Count == 0) return 1;
            if (skill == null) skill = skillList.Find((Skill Skill) => { return Skill.ID == 1; });
            ObscuredInt ret = skill.power;
            ret += Instance.GetBuildLevelForPower(9);
            return ret;
        }
    }
    /// <summary>
    /// Bonus value picked from the equipped costume ID. IDs 4, 6, 8, 9 and 10 give 3, 5, 4, 7 and
    /// 20. Any other ID, including -1 for no costume, gives 2.
    /// </summary>
    public ObscuredInt bonus
    {
        get
        {
            if (equipCostumeID == 4) return 3;
            else if (equipCostumeID == 6) return 5;
            else if (equipCostumeID == 8) return 4;
            else if (equipCostumeID == 9) return 7;
            else if (equipCostumeID == 10) return 20;
            return 2;
        }
    }

    /// <summary>
    /// Both the Google Play and Game Center save and load events route to the same two handlers, so
    /// the rest of the class does not depend on the platform.
    /// </summary>
    private void Init()
    {
        EventManager.AddListener<bool, string>(KiwiAOS_GooglePlay.EVENT.SaveGameResult, SaveGameResult);
        EventManager.AddListener<bool, string>(KiwiIOS_GameCenter.EVENT.SaveGameResult, SaveGameResult);
        EventManager.AddListener<bool, string, string>(KiwiAOS_GooglePlay.EVENT.LoadGameResult, LoadGameResult);
        EventManager.AddListener<bool, string, string>(KiwiIOS_GameCenter.EVENT.LoadGameResult, LoadGameResult);
    }

    /// <summary>
    /// On success it records the description as lastUpdate and shows the completion popup. On
    /// failure it only shows the failure popup.
    /// </summary>
    void SaveGameResult(bool isSuccess, string description)
    {
        if (isSuccess)
        {
            lastUpdate = description;
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Base_CloudSave_Complete));
        }
        else
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Base_CloudSave_Fail));
        }
    }

    void LoadGameResult(bool isSuccess, string data, string description)
    {
        if (isSuccess)
        {
            // A successful load with no data does nothing at all: no popup, no scene change.
            if (string.IsNullOrEmpty(data)) return;
            // Writes the cloud JSON straight into prefs through the string overload. The in-memory
            // fields stay unchanged until Load deserializes that string again.
            Save(data);
            SceneManager.Instance.Go(SceneManager.SceneName.SceneGame);
        }
        else
        {
            Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Base_CloudSave_Fail));
        }
    }

    /// <summary>
    /// Enum names are used as prefs keys through ToString, so renaming a member changes the key and
    /// loses the stored data.
    /// </summary>
    public enum PREFS
    {
        USER_DATA,
        RESUME_REWARD,
    }

    /// <summary>
    /// SetList must run before Load. Values such as GetDress look up catalog entries in
    /// costumeBaseList by ID.
    /// </summary>
    public void LoadAll()
    {
        SetList();
        Load();
    }
    /// <summary>
    /// Returns the raw JSON that Save stored, or an empty string for a first run.
    /// </summary>
    public string GetSaveData()
    {
        return ObscuredPrefs.GetString(PREFS.USER_DATA.ToString());
    }
    public void Load()
    {
        string json = string.Empty;
        // Clears everything first, so fields absent from the JSON keep their reset defaults
        // instead of values from an earlier session.
        ResetData();
        json = GetSaveData();

        // First run: stamps the start time and saves the freshly reset state, so the
        // deserialization below always has a JSON document to read.
        if (string.IsNullOrEmpty(json))
        {
            statistics.StartTime = Defines.GetTimeNow();
            Save();
            json = GetSaveData();
        }

        // SaveData is the serialized shape, and CopyTo moves its values onto this object's fields
        // and lists.
        SaveData data = JsonReader.Deserialize<SaveData>(json);
        data.CopyTo(this);

        // The client version always comes from the running client, never from the saved JSON.
        Instance.clientVersion = Kiwi.Instance.clientVersion;
    }

    /// <summary>
    /// Serializes the current state and stores it. When isFileSave is false, the string is set in
    /// prefs but the prefs flush is skipped.
    /// </summary>
    public void Save(bool isFileSave = true)
    {
        if (isHacking) return;
        // Login counting applies only after a first save exists. A stored count of 0 is raised to
        // 1, then increased once more when the last save fell on a different calendar day than
        // now.
        if (instance.statistics.LastSave != 0)
        {
            double local = instance.statistics.LastSave;
            double server = Defines.GetTimeNow();
            if (instance.statistics.LoginCount == 0) instance.statistics.LoginCount = 1;
            // The day is compared through the formatted "yyyyMMd" text, so two saves at different
            // times on the same date count as one login.
            if (Defines.GetTimeNow(local).ToString("yyyyMMd") != Defines.GetTimeNow(server).ToString("yyyyMMd"))
            {
                instance.statistics.LoginCount++;
            }
        }
        // Updated before the snapshot is taken, so the stored JSON carries the new LastSave and
        // LoginCount.
        instance.statistics.LastSave = Defines.GetTimeNow();

        SaveData data = new SaveData();
        data.CopyFrom(this);

        string json = JsonWriter.Serialize(data);

        Save(json, isFileSave);
    }

    /// <summary>
    /// Stores an already serialized JSON string. Empty input is ignored, so a blank string can
    /// never overwrite existing data.
    /// </summary>
    public void Save(string data, bool isFileSave = true)
    {
        if (string.IsNullOrEmpty(data)) return;
        if (isHacking) return;

        ObscuredPrefs.SetString(PREFS.USER_DATA.ToString(), data);
        // ObscuredPrefs.Save flushes the prefs to disk. Without it the value is only set in prefs
        // and written whenever prefs are next saved.
        if (isFileSave) ObscuredPrefs.Save();
    }

    /// <summary>
    /// Restores the default empty state before data is copied in. The catalog lists from SetList
    /// and the equipCostumeID value are left alone.
    /// </summary>
    void ResetData()
    {
        ruby = 0;
        coin = 0;
        contract = 0;
        rebirthPoint = 0;
        rebirth = 0;
        skill = null;

        isIntro = false;
        isNoAds = false;
        isNoAds1 = false;

        isHacking = false;

        lastUpdate = string.Empty;

        homeName = string.Empty;

        TotalCoin = new BigInteger("0");

        achievement.Clear();
        fieldList.Clear();
        buildList.Clear();
        costumeList.Clear();
        buffList.Clear();
        allyList.Clear();
        skillList.Clear();
        albumList.Clear();

        statistics = new Statistics();

        // Seeds the fixed achievement entries after the clear, so the list always holds them even
        // when the JSON has none.
        AddAchievement();
    }
    /// <summary>
    /// Creates 20 achievements with IDs "1" to "20". Each takes the ACHIEVEMENT_KIND whose numeric
    /// value is its loop index, 0 to 19, and every one is created with isSave set to false.
    /// </summary>
    private void AddAchievement()
    {
        for (int i = 0; i < 20; i++)
        {
            string Id = (i + 1).ToString();
            bool isSave = false;

            Instance.AddAchievement(new Achievement(Id, (KiwiCommon.ACHIEVEMENT_KIND)i, isSave));
        }
    }
    /// <summary>
    /// Adds an achievement only when no entry with the same Id exists, so repeated calls never
    /// create duplicates.
    /// </summary>
    public void AddAchievement(Achievement data)
    {
        Achievement found = achievement.Find((Achievement Achievement) => { return Achievement.Id == data.Id; });
        if (found == null)
        {
            achievement.Add(data);
        }
    }
    /// <summary>
    /// Prestige reset: coin, fields, buffs, allies and skills are cleared, while ruby, contract,
    /// builds, costumes, albums and achievements are kept. It changes memory only, and a separate
    /// Save call is needed to persist the result.
    /// </summary>
    public void Rebirth()
    {
        coin = 0;
        skill = null;

        rebirth++;
        statistics.TotalRebirth++;

        ObscuredPrefs.DeleteKey(PREFS.RESUME_REWARD.ToString());

        // This must run before the skill and ally lists are cleared, because the point calculation
        // sums their current levels. It replaces the stored rebirthPoint rather than adding to it.
        rebirthPoint = GetRebirthPointNow();

        fieldList.Clear();
        buffList.Clear();
        allyList.Clear();
        skillList.Clear();
    }

    /// <summary>
    /// Sums levelCost for levels 0 to 50 of skill ID 1, which is 51 entries because the loop bound
    /// is inclusive.
    /// </summary>
    public int GetSkill50Price()
    {
        int sum = 0;

        Skill Skill = skillList.Find((Skill Skill) => { return Skill.ID == 1; });

        for (int i = 0; i <= 50; i++)
        {
            sum += Skill.GetData(i).levelCost;
        }

        return sum;
    }

    /// <summary>
    /// Total cost of every non-rebirth skill from level 0 up to its maximum level count. The
    /// maximum is looked up with the list index used as the BalanceManager key.
    /// </summary>
    public int GetMaxSkillAllPrice()
    {
        int sum = 0;
        int count = 0;
        for (int j = 0; j < skillList.Count; j++)
        {
            if (skillList[j].kind == Skill.KIND.REBIRTH) continue;
            count = BalanceManager.GetSkillLevelCount((BalanceManager.Skill_Key)j);
            for (int i = 0; i <= count; i++)
            {
                sum += skillList[j].GetData(i).levelCost;
            }
        }

        return sum;
    }

    /// <summary>
    /// Cost already spent on skills: for each non-rebirth skill above level 0, it sums levelCost
    /// from 0 through its current level. Example: a skill at level 2 adds the costs of levels 0, 1
    /// and 2.
    /// </summary>
    public int GetCurrentSkillAllPrice()
    {
        int sum = 0;
        int count = 0;

        for (int j = 0; j < skillList.Count; j++)
        {
            if (skillList[j].kind == Skill.KIND.REBIRTH) continue;
            if (skillList[j].level <= 0) continue;
            count = skillList[j].level;
            for (int i = 0; i <= count; i++)
            {
                sum += skillList[j].GetData(i).levelCost;
            }
        }

        return sum;
    }

    /// <summary>
    /// Total ally cost to maximum level. It has the same shape as the skill version, but no ally
    /// kind is skipped.
    /// </summary>
    public int GetMaxAllyAllPrice()
    {
        int sum = 0;
        int count = 0;
        for (int j = 0; j < allyList.Count; j++)
        {
            count = BalanceManager.GetAllyLevelCount((BalanceManager.Ally_Key)j);
            for (int i = 0; i <= count; i++)
            {
                sum += allyList[j].GetData(i).levelCost;
            }
        }
        return sum;
    }

    /// <summary>
    /// Cost spent so far on allies with a level above 0, summed from level 0 through each current
    /// level.
    /// </summary>
    public int GetCurrentAllyAllPrice()
    {
        int sum = 0;
        int count = 0;

        for (int j = 0; j < allyList.Count; j++)
        {
            if (allyList[j].level <= 0) continue;
            count = allyList[j].level;
            for (int i = 0; i <= count; i++)
            {
                sum += allyList[j].GetData(i).levelCost;
            }
        }


        return sum;
    }

    /// <summary>
    /// Same sum as GetCurrentAllyAllPrice, but counting only allies whose isPoison flag is set. The
    /// rebirth formula subtracts this part.
    /// </summary>
    public int GetCurrentAllyPoisonPrice()
    {
        int sum = 0;
        int count = 0;

        for (int j = 0; j < allyList.Count; j++)
        {
            if (allyList[j].level <= 0) continue;
            if (!allyList[j].isPoison) continue;
            count = allyList[j].level;
            for (int i = 0; i <= count; i++)
            {
                sum += allyList[j].GetData(i).levelCost;
            }
        }

        return sum;
    }

    /// <summary>
    /// Rebirth points come from the share of the total skill and ally cost already spent. Skills
    /// map to between 1 and 100 points and allies to between 0 and 100, and points from poison
    /// allies are then taken away.
    /// </summary>
    public int GetRebirthPointNow()
    {
        int skillMaxPrice = Instance.GetMaxSkillAllPrice();
        int skillCurrentPrice = Instance.GetCurrentSkillAllPrice();
        float skillPercent = skillCurrentPrice / (float)skillMaxPrice;

        int allyMaxPrice = Instance.GetMaxAllyAllPrice();
        int allyCurrentPrice = Instance.GetCurrentAllyAllPrice();
        int allyPoisonPrice = Instance.GetCurrentAllyPoisonPrice();
        float allyPercent = allyCurrentPrice / (float)allyMaxPrice;
        float allyPoisonPercent = allyPoisonPrice / (float)allyMaxPrice;

        // Example: skills half bought gives Lerp(1, 100, 0.5) = 50.5, rounded up to 51. Allies a
        // quarter bought gives 25, and poison allies at 0.125 give 12.5, rounded up to 13, so the
        // result is 51 + 25 - 13 = 63.
        int resultSkill = Mathf.CeilToInt(Mathf.Lerp(1f, 100f, skillPercent));
        int resultAlly = Mathf.CeilToInt(Mathf.Lerp(0f, 100f, allyPercent));
        int resultPoison = Mathf.CeilToInt(Mathf.Lerp(0f, 100f, allyPoisonPercent));

        // Caps the poison deduction at the positive total, so the result cannot go below zero.
        if (resultSkill + resultAlly < resultPoison) resultPoison = resultSkill + resultAlly;

        return (resultSkill + resultAlly) - resultPoison;
    }

    /// <summary>
    /// Inserts the current field ID from mapNo, which is 0 when no field is marked, into the
    /// localized map name format.
    /// </summary>
    public string GetMapName()
    {
        return string.Format(Defines.CSVFormat(Defines.CSV.MapName), mapNo);
    }

    /// <summary>
    /// Returns the sprite name of the equipped costume, looked up in the catalog by ID. With
    /// nothing equipped it falls back to "character_hero".
    /// </summary>
    public string GetDress()
    {
        Costume costume = costumeList.Find((Costume Costume) => { return Costume.isEquip; });
        if (costume == null) return "character_hero";
        CostumeBase costumeBase = costumeBaseList.Find((CostumeBase CostumeBase) => { return CostumeBase.ID == costume.ID; });
        return costumeBase.spriteName;
    }

    /// <summary>
    /// ID of the first field flagged isHere, or 0 when no field is flagged.
    /// </summary>
    public int mapNo
    {
        get
        {
            Field field = fieldList.Find((Field Field) => { return Field.isHere; });
            if (field == null) return 0;
            return field.ID;
        }
    }

    /// <summary>
    /// Music on/off flag stored in prefs under "bgm". The getter writes a default of 1 the first
    /// time it is read.
    /// </summary>
    public int isBGM
    {
        get
        {
            if (!ObscuredPrefs.HasKey("bgm")) ObscuredPrefs.SetInt("bgm", 1);
            return ObscuredPrefs.GetInt("bgm");
        }
        set
        {
            ObscuredPrefs.SetInt("bgm", value);
            // The setter writes the flag before calling SetVolumeMusic, which reads it back.
            // Setting 1 therefore gives volume 1 * 1 = 1, and setting 0 gives 0.
            SetVolumeMusic(value);
        }
    }
    /// <summary>
    /// The volume passed to SoundManager is scaled by the on/off flag, so a flag of 0 mutes the
    /// music whatever vol is.
    /// </summary>
    public void SetVolumeMusic(float vol)
    {
        SoundManager.SetVolumeMusic(isBGM * vol);
    }

    /// <summary>
    /// Sound-effect on/off flag under "sfx". It defaults to 1 and follows the same write-then-apply
    /// order as isBGM.
    /// </summary>
    public int isSFX
    {
        get
        {
            if (!ObscuredPrefs.HasKey("sfx")) ObscuredPrefs.SetInt("sfx", 1);
            return ObscuredPrefs.GetInt("sfx");
        }
        set
        {
            ObscuredPrefs.SetInt("sfx", value);
            SetVolumeSFX(value);
        }
    }
    public void SetVolumeSFX(float vol)
    {
        SoundManager.SetVolumeSFX(isSFX * vol);
    }

    //의상 넘버
    public int equipCostumeID = -1;

    /// <summary>
    /// Recomputes equipCostumeID from the first costume marked isEquip, or -1 when none is. The
    /// bonus property reads this cached value, so it must be called after the equip state changes.
    /// </summary>
    public void UpdateCostumeEquip()
    {
        Costume costume = costumeList.Find((Costume Costume) => { return Costume.isEquip; });
        if (costume == null)
        {
            equipCostumeID = -1;
            return;
        }
        equipCostumeID = costume.ID;
    }

    /// <summary>
    /// Level of the owned building with this ID. Buildings not in buildList count as level 0.
    /// </summary>
    public int GetBuildLevel(int ID)
    {
        Build Build = buildList.Find((Build Build) => { return Build.ID == ID; });
        if (Build == null) return 0;
        return Build.level;
    }


    ///<summary>
    ///공격력 적용
    ///</summary>
    public int GetBuildLevelForPower(int ID)
    {
        // Each building ID scales its level by a fixed factor, such as build 5 at level 2 giving
        // 20000. An unowned building gives 0, while an ID outside 1 to 11 returns 1 whatever the
        // level.
        switch (ID)
        {
            case 1:
                return GetBuildLevel(ID);
            case 2:
                return GetBuildLevel(ID) * 3;
            case 3:
                return GetBuildLevel(ID) * 20;
            case 4:
                return GetBuildLevel(ID);
            case 5:
                return GetBuildLevel(ID) * 10000;
            case 6:
                return GetBuildLevel(ID) * 20;
            case 7:
                return GetBuildLevel(ID) * 20;
            case 8:
                return GetBuildLevel(ID) * 20;
            case 9:
                return GetBuildLevel(ID) * 20;
            case 10:
                return GetBuildLevel(ID) * 20;
            case 11:
                return GetBuildLevel(ID);
            default:
                return 1;
        }
    }

    /// <summary>
    /// Static catalog data that SetList rebuilds, kept apart from the per-player lists that are
    /// saved.
    /// </summary>
    public List<CostumeBase> costumeBaseList = new List<CostumeBase>();
    public List<StoreBase> storeBaseList = new List<StoreBase>();
    public List<FieldBase> fieldBaseList = new List<FieldBase>();
    public List<BuildBase> buildBaseList = new List<BuildBase>();
    public List<AlbumBase> albumBaseList = new List<AlbumBase>();

    /// <summary>
    /// Rebuilds every catalog list. Each list is cleared first, so calling it again does not
    /// duplicate entries.
    /// </summary>
    public void SetList()
    {
        // Album entries are hard-coded with IDs 1 to 44, and each entry pairs an ID with a code,
        // sprites and a localization key.
        albumBaseList.Clear();
        albumBaseList.Add(new AlbumBase(id: 1, code: 0, spriteName: "album_boss01", subSpriteName: string.Empty, nameKey: "AlbumNews_Title1"));
        albumBaseList.Add(new AlbumBase(id: 2, code: 1, spriteName: "album_boss02", subSpriteName: string.Empty, nameKey: "AlbumNews_Title2"));
        albumBaseList.Add(new AlbumBase(id: 3, code: 2, spriteName: "album_boss03", subSpriteName: string.Empty, nameKey: "AlbumNews_Title3"));
        albumBaseList.Add(new AlbumBase(id: 4, code: 3, spriteName: "album_boss04", subSpriteName: string.Empty, nameKey: "AlbumNews_Title4"));
        albumBaseList.Add(new AlbumBase(id: 5, code: 4, spriteName: "album_boss05", subSpriteName: string.Empty, nameKey: "AlbumNews_Title5"));
        albumBaseList.Add(new AlbumBase(id: 6, code: 300, spriteName: "album_building", subSpriteName: "img_building001", nameKey: "AlbumNews_Title6"));
        albumBaseList.Add(new AlbumBase(id: 7, code: 301, spriteName: "album_building", subSpriteName: "img_building002", nameKey: "AlbumNews_Title7"));
        albumBaseList.Add(new AlbumBase(id: 8, code: 302, spriteName: "album_building", subSpriteName: "img_building003", nameKey: "AlbumNews_Title8"));
        albumBaseList.Add(new AlbumBase(id: 9, code: 303, spriteName: "album_building", subSpriteName: "img_building004", nameKey: "AlbumNews_Title9"));
        albumBaseList.Add(new AlbumBase(id: 10, code: 304, spriteName: "album_building", subSpriteName: "img_building005", nameKey: "AlbumNews_Title10"));
        albumBaseList.Add(new AlbumBase(id: 11, code: 305, spriteName: "album_building", subSpriteName: "img_building006", nameKey: "AlbumNews_Title11"));
        albumBaseList.Add(new AlbumBase(id: 12, code: 306, spriteName: "album_building", subSpriteName: "img_building007", nameKey: "AlbumNews_Title12"));
        albumBaseList.Add(new AlbumBase(id: 13, code: 307, spriteName: "album_building", subSpriteName: "img_building008", nameKey: "AlbumNews_Title13"));
        albumBaseList.Add(new AlbumBase(id: 14, code: 308, spriteName: "album_building", subSpriteName: "img_building009", nameKey: "AlbumNews_Title14"));
        albumBaseList.Add(new AlbumBase(id: 15, code: 309, spriteName: "album_building", subSpriteName: "img_building010", nameKey: "AlbumNews_Title15"));
        albumBaseList.Add(new AlbumBase(id: 16, code: 101, spriteName: "album_cat5", subSpriteName: string.Empty, nameKey: "AlbumNews_Title16"));
        albumBaseList.Add(new AlbumBase(id: 17, code: 102, spriteName: "album_rich", subSpriteName: string.Empty, nameKey: "AlbumNews_Title17"));
        albumBaseList.Add(new AlbumBase(id: 18, code: 103, spriteName: "album_thief", subSpriteName: string.Empty, nameKey: "AlbumNews_Title18"));
        albumBaseList.Add(new AlbumBase(id: 19, code: 104, spriteName: "album_cat10", subSpriteName: string.Empty, nameKey: "AlbumNews_Title19"));
        albumBaseList.Add(new AlbumBase(id: 20, code: 105, spriteName: "album_combo", subSpriteName: "100", nameKey: "AlbumNews_Title20"));
        albumBaseList.Add(new AlbumBase(id: 21, code: 106, spriteName: "album_combo", subSpriteName: "500", nameKey: "AlbumNews_Title21"));
        albumBaseList.Add(new AlbumBase(id: 22, code: 107, spriteName: "album_combo", subSpriteName: "1000", nameKey: "AlbumNews_Title22"));
        albumBaseList.Add(new AlbumBase(id: 23, code: 201, spriteName: "album_spaceship", subSpriteName: "character_staff_001", nameKey: "AlbumNews_Title23"));
        albumBaseList.Add(new AlbumBase(id: 24, code: 202, spriteName: "album_spaceship", subSpriteName: "character_staff_002", nameKey: "AlbumNews_Title24"));
        albumBaseList.Add(new AlbumBase(id: 25, code: 203, spriteName: "album_spaceship", subSpriteName: "character_staff_003", nameKey: "AlbumNews_Title25"));
        albumBaseList.Add(new AlbumBase(id: 26, code: 204, spriteName: "album_spaceship", subSpriteName: "character_staff_004", nameKey: "AlbumNews_Title26"));
        albumBaseList.Add(new AlbumBase(id: 27, code: 205, spriteName: "album_spaceship", subSpriteName: "character_staff_005", nameKey: "AlbumNews_Title27"));
        albumBaseList.Add(new AlbumBase(id: 28, code: 206, spriteName: "album_spaceship", subSpriteName: "character_staff_006", nameKey: "AlbumNews_Title28"));
        albumBaseList.Add(new AlbumBase(id: 29, code: 207, spriteName: "album_spaceship", subSpriteName: "character_staff_007", nameKey: "AlbumNews_Title29"));
        albumBaseList.Add(new AlbumBase(id: 30, code: 208, spriteName: "album_spaceship", subSpriteName: "character_staff_008", nameKey: "AlbumNews_Title30"));
        albumBaseList.Add(new AlbumBase(id: 31, code: 209, spriteName: "album_spaceship", subSpriteName: "character_staff_009", nameKey: "AlbumNews_Title31"));
        albumBaseList.Add(new AlbumBase(id: 32, code: 210, spriteName: "album_spaceship", subSpriteName: "character_staff_010", nameKey: "AlbumNews_Title32"));
        albumBaseList.Add(new AlbumBase(id: 33, code: 211, spriteName: "album_spaceship", subSpriteName: "character_boss_001", nameKey: "AlbumNews_Title33"));
        albumBaseList.Add(new AlbumBase(id: 34, code: 212, spriteName: "album_spaceship", subSpriteName: "character_boss_002", nameKey: "AlbumNews_Title34"));
        albumBaseList.Add(new AlbumBase(id: 35, code: 213, spriteName: "album_spaceship", subSpriteName: "character_boss_003", nameKey: "AlbumNews_Title35"));
        albumBaseList.Add(new AlbumBase(id: 36, code: 214, spriteName: "album_spaceship", subSpriteName: "character_boss_004", nameKey: "AlbumNews_Title36"));
        albumBaseList.Add(new AlbumBase(id: 37, code: 215, spriteName: "album_spaceship", subSpriteName: "character_boss_005", nameKey: "AlbumNews_Title37"));
        albumBaseList.Add(new AlbumBase(id: 38, code: 310, spriteName: "album_buildingsky", subSpriteName: "img_building011", nameKey: "AlbumNews_Title38"));
        albumBaseList.Add(new AlbumBase(id: 39, code: 311, spriteName: "album_building", subSpriteName: "img_building012", nameKey: "AlbumNews_Title39"));
        albumBaseList.Add(new AlbumBase(id: 40, code: 312, spriteName: "album_building", subSpriteName: "img_building013", nameKey: "AlbumNews_Title40"));
        albumBaseList.Add(new AlbumBase(id: 41, code: 313, spriteName: "album_building", subSpriteName: "img_building014", nameKey: "AlbumNews_Title41"));
        albumBaseList.Add(new AlbumBase(id: 42, code: 314, spriteName: "album_building", subSpriteName: "img_building015", nameKey: "AlbumNews_Title42"));
        albumBaseList.Add(new AlbumBase(id: 43, code: 315, spriteName: "album_building", subSpriteName: "img_building016", nameKey: "AlbumNews_Title43"));
        albumBaseList.Add(new AlbumBase(id: 44, code: 410, spriteName: "album_king", subSpriteName: string.Empty, nameKey: "AlbumNews_Title44"));

        // Costume IDs run from 1 up to and including GetCostumeCount.
        costumeBaseList.Clear();
        for (int i = 1; i <= CSVData.GetCostumeCount(); i++)
        {
            costumeBaseList.Add(CSVData.GetCostumeData(i));
        }

        // Four store items are defined here with IDs 10 to 13, and the five price tiers are read
        // from CSV data.
        storeBaseList.Clear();
        storeBaseList.Add(new StoreBase(id: 10, kind: StoreBase.KIND.Coin, priceValue: 0, priceKind: StoreBase.PRICE_KIND.RUBY, priceCount: 100, sprite: "pic_shop_coin"));
        storeBaseList.Add(new StoreBase(id: 11, kind: StoreBase.KIND.Skill1, priceValue: 300, priceKind: StoreBase.PRICE_KIND.RUBY, priceCount: 30, sprite: "pic_skill_auto"));
        storeBaseList.Add(new StoreBase(id: 12, kind: StoreBase.KIND.Skill2, priceValue: 0, priceKind: StoreBase.PRICE_KIND.RUBY, priceCount: 30, sprite: "pic_shop_reset"));
        storeBaseList.Add(new StoreBase(id: 13, kind: StoreBase.KIND.Skill3, priceValue: 10800, priceKind: StoreBase.PRICE_KIND.RUBY, priceCount: 30, sprite: "pic_skill_thiefstop"));
        storeBaseList.Add(CSVData.GetPriceData(CSVData.KEY.Store, CSVData.STORE_KEY.Tier1));
        storeBaseList.Add(CSVData.GetPriceData(CSVData.KEY.Store, CSVData.STORE_KEY.Tier2));
        storeBaseList.Add(CSVData.GetPriceData(CSVData.KEY.Store, CSVData.STORE_KEY.Tier3));
        storeBaseList.Add(CSVData.GetPriceData(CSVData.KEY.Store, CSVData.STORE_KEY.Tier4));
        storeBaseList.Add(CSVData.GetPriceData(CSVData.KEY.Store, CSVData.STORE_KEY.Tier5));

        // Field definitions are read for IDs 1 to 6, since the loop stops before 7.
        fieldBaseList.Clear();
        for (int i = 1; i < 7; i++)
        {
            fieldBaseList.Add(CSVData.GetFieldData(i));
        }

        // Build ID 0 is defined inline at the front of the list, and IDs 1 to 16 come from CSV
        // data.
        buildBaseList.Clear();
        buildBaseList.Add(new BuildBase(id: 0, isShow: true, coinPower: 0, cooltime: 0, priceKind: BuildBase.PRICE_KIND.CONTRACT, priceValue: 1, iconName: string.Empty, buildName: string.Empty, nameKey: "Name_Build0_Detail", detailKey: "Name_Build0_Detail"));
        for (int i = 1; i <= 16; i++)
        {
            buildBaseList.Add(CSVData.GetBuildData(i));
        }

    }
}
