/*
 * Walks the main progression: tabs unlocking with the hero's level, skills and buffs, allies,
 * costumes, buildings, field bosses, the store and rebirth. Begin starts a game past its intro
 * with a coin balance set directly and a number of hero level-up taps. Fighter adds a long hold on
 * the hero button for the boss tests. The tests read UserData.Instance through U and the scene
 * through Text, Screen and Shown. A row index in a path matches the list index in UserData, e.g.
 * Skill[1] goes with skillList[1].
 */
using UnityEngine;
using Xunit;

/// <summary>J21-J29: the bottom tabs and what they sell, fields and the boss battle, rebirth.</summary>
public class ProgressTests {
	const string Skill = "BotUI/go_Skill/grid/ListItemSkill(Clone)";
	const string Hero = Skill + "/btn_levelup";
	const string Field = "BotUI/go_Field/grid/ListItemField(Clone)";
	const string Boss = "GameManager/popupBoss/bossManager/";
	const string Costume = "BotUI/go_Costume/grid/ListItemCostume(Clone)";
	const string Store = "BotUI/go_Store/grid/ListItemStore(Clone)";
	const string Notice = "SceneManager/NoticePopup/";

	static UserData U { get { return UserData.Instance; } }

	/// <summary>A new game past its intro, with that many coins (test setup), the hero levelled by taps.</summary>
	static Player Begin(long coin, int heroTaps) {
		// Six seconds carries the game past the intro before the balance is set.
		Player p = Play.Start();
		p.Wait(6);
		U.coin = coin;
		// A short wait lets the game react to the new balance before the level-up taps.
		p.Wait(0.1f);
		for (int i = 0; i < heroTaps; i++) p.Tap(Hero);
		return p;
	}

	static bool Shown(string path) { return Player.Find(path).activeInHierarchy; }

	/// <summary>
	/// One hero level-up shows the ally tab, and three more show field, costume and build; the
	/// store tab is there from the start. With a million coins the first four tab notices light,
	/// and the fifth stays off because there is no contract. Switching to build shows the home
	/// scene and its music and leaves hero level 5 (1 + 4 taps) in the saved USER_DATA. Switching
	/// to field changes the music again.
	/// </summary>
	[Fact]
	public void J21_tabs_appear_with_the_hero_switch_panels_music_and_save() {
		Player p = Begin(1000000, 0);
		Assert.False(Shown("BotUI/tg_ally"));
		Assert.False(Shown("BotUI/tg_build"));
		Assert.Contains("BotUI/tg_store", p.Screen("BotUI"));
		p.Tap(Hero);
		Assert.True(Shown("BotUI/tg_ally"));
		Assert.False(Shown("BotUI/tg_field"));
		for (int i = 0; i < 3; i++) p.Tap(Hero);
		Assert.True(Shown("BotUI/tg_field") && Shown("BotUI/tg_costume") && Shown("BotUI/tg_build"));
		// Coins cover a skill, an ally, field 2 and costume 1; no contract for a building.
		string screen = p.Screen("BotUI");
		for (int i = 1; i <= 4; i++) Assert.Contains("BotUI/notice" + i + ": sprite=icon_notice", screen);
		Assert.DoesNotContain("notice5", screen);

		Assert.True(p.Tap("BotUI/tg_build"));
		Assert.True(Shown("BotUI/go_Build") && Shown("GameManager/goHome"));
		Assert.False(Shown("BotUI/go_Skill") || Shown("GameManager/goStage"));
		Assert.Equal("home_bathhouse", SoundManager.Music.name);
		Assert.Contains("\"ID\":1,\"level\":5", p.Prefs("USER_DATA"));
		p.Tap("BotUI/tg_field");
		Assert.Equal("stage1_sudden01", SoundManager.Music.name);
		Assert.True(Shown("BotUI/go_Field") && !Shown("BotUI/go_Build"));
		// A 1.5 s hold on the store tab yields "Store" and still opens the store panel.
		Assert.Equal("Store", p.Hold("BotUI/tg_store", 1.5f));
		Assert.True(Shown("BotUI/go_Store"));
	}

	/// <summary>
	/// Holding the hero button for 5 s repeats the level-up past level 40. Skills 1 to 4 are each
	/// learned and cast, giving four buffs and an X4 bonus. The first skill's cooldown starts at
	/// 04:5 and blocks a second cast. After 12 s every buff has ended on its own and the bonus is
	/// back to X2. With no coins a hero tap is refused and the level holds.
	/// </summary>
	[Fact]
	public void J22_skills_learn_hold_and_buffs_that_end_by_themselves() {
		Player p = Begin(10000000, 0);
		p.Hold(Hero, 5f);
		Assert.True((int)U.level > 40);
		Assert.True((long)U.coin < 10000000);
		for (int i = 1; i <= 4; i++) {
			Assert.True(p.Tap(Skill + "[" + i + "]/btn_levelup"));
			Assert.Equal(1, U.skillList[i].level);
		}
		string screen = p.Screen(Skill + "[4]");
		Assert.Contains("lb_level: \"Lv.1\"", screen);
		for (int i = 1; i <= 4; i++) Assert.True(p.Tap(Skill + "[" + i + "]/btn_skill"));
		Assert.Equal(4, U.buffList.Count);
		Assert.Equal("X4", p.Text("TargetController/lb_bonus"));
		Assert.StartsWith("04:5", p.Text(Skill + "[1]/btn_skill_block/lb_cooltime"));
		Assert.False(p.Tap(Skill + "[1]/btn_skill"));
		p.Wait(12);
		Assert.True(U.statistics.TopCombo > 0); // AUTO caught without a tap
		Assert.Empty(U.buffList);
		Assert.Equal("X2", p.Text("TargetController/lb_bonus"));

		U.coin = 0;
		p.Wait(0.1f);
		int level = (int)U.level;
		Assert.False(p.Tap(Hero));
		Assert.Equal(level, (int)U.level);
	}

	/// <summary>
	/// Hiring the first ally costs exactly 100 coins and shows Lv.1. At level 2 it earns 10 coins
	/// every 5 s, and a 1.5 s hold raises its power to at least 50. With the ally tab closed and
	/// coins reset, 6 s of play, longer than the 5 s interval, pays at least that power.
	/// </summary>
	[Fact]
	public void J23_allies_hire_level_up_and_earn_with_the_tab_closed() {
		const string Ally = "BotUI/go_Ally/grid/ListItemAlly(Clone)";
		Player p = Begin(10000, 1);
		Assert.True(p.Tap("BotUI/tg_ally"));
		long coin = (long)U.coin;
		Assert.True(p.Tap(Ally + "/btn_levelup"));
		Assert.Equal(coin - 100, (long)U.coin);
		Assert.Equal("Lv.1", p.Text(Ally + "/lb_level"));
		Assert.True(p.Tap(Ally + "/btn_levelup"));
		Assert.Equal(2, U.allyList[0].level);
		Assert.Equal("10 (5s)", p.Text(Ally + "/lb_coinPower"));
		Assert.False(p.Tap(Ally + "[10]/btn_levelup")); // locked until field 2 is cleared (J26)
		p.Hold(Ally + "/btn_levelup", 1.5f);
		int power = U.allyList[0].coinPower;
		Assert.True(power >= 50);
		p.Tap("BotUI/tg_skill");
		U.coin = 0;
		p.Wait(6f);
		Assert.True((long)U.coin >= power);
	}

	/// <summary>
	/// Costumes are bought with contracts, rubies or coins, and each is refused with a notice when
	/// the balance is short. The coin count is read just before the coin costume, so the check
	/// measures that purchase.
	/// </summary>
	[Fact]
	public void J24_costumes_buy_in_each_currency_dress_and_undress() {
		Player p = Begin(1000000, 3);
		Assert.True(p.Tap("BotUI/tg_costume"));
		// Costume 3 costs 10 contracts, 5 costs 100 rubies, 4 costs 500,000 coins.
		Assert.True(p.Tap(Costume + "[2]/btn_action"));
		Assert.Equal("[362200]Not enough contracts.[-]", p.Text(Notice + "lb_text"));
		p.Tap(Notice + "buttonOk");
		Assert.True(p.Tap(Costume + "[4]/btn_action"));
		Assert.Equal("[362200]Not enough rubies.[-]", p.Text(Notice + "lb_text"));
		p.Tap(Notice + "buttonOk");
		Assert.False(U.costumeList[2].isBuy || U.costumeList[4].isBuy);
		U.contract = 10;
		U.ruby = 100;
		p.Tap(Costume + "[2]/btn_action");
		p.Tap(Costume + "[4]/btn_action");
		long coin = (long)U.coin;
		p.Tap(Costume + "[3]/btn_action");
		Assert.True(U.costumeList[2].isBuy && U.costumeList[3].isBuy && U.costumeList[4].isBuy);
		Assert.Equal(0, (int)U.contract);
		Assert.Equal(0, (int)U.ruby);
		Assert.True((long)U.coin <= coin - 500000);
		p.Tap(Costume + "[6]/btn_action"); // 5,000,000 coins
		Assert.Equal("[362200]Not enough coins.[-]", p.Text(Notice + "lb_text"));
		p.Tap(Notice + "buttonOk");
		Assert.False(U.costumeList[6].isBuy);

		// Tapping an owned costume wears it. Row 3 is ID 4 with an X3 bonus, and row 4 is ID 5,
		// back to X2. Tapping the worn one again takes it off, leaving equipCostumeID at -1 with
		// the purchase still saved.
		p.Tap(Costume + "[3]/btn_action");
		Assert.Equal(4, U.equipCostumeID);
		Assert.Equal("X3", p.Text("TargetController/lb_bonus"));
		Assert.Equal("Coin bonus x3.", p.Text("TextNotice/box/lb_text"));
		Assert.Contains(Costume + "[3]/icon_select", p.Screen(Costume + "[3]"));
		p.Tap(Costume + "[4]/btn_action");
		Assert.Equal(5, U.equipCostumeID);
		Assert.Equal("X2", p.Text("TargetController/lb_bonus"));
		p.Tap(Costume + "[4]/btn_action");
		Assert.Equal(-1, U.equipCostumeID);
		Assert.Contains("\"ID\":5,\"isEquip\":false,\"isBuy\":true", p.Prefs("USER_DATA"));
	}

	/// <summary>
	/// The first purchase spends both contracts on a building the game picks, so the test finds it
	/// as the entry whose ID isn't 0. The price then shows 4 and a second buy is refused.
	/// </summary>
	[Fact]
	public void J25_buildings_buy_level_up_sell_and_collect() {
		const string Build = "BotUI/go_Build/grid/";
		Player p = Begin(1000000, 4);
		U.contract = 2;
		Assert.True(p.Tap("BotUI/tg_build"));
		Assert.True(p.Tap(Build + "00_build/btnBuy"));
		Assert.True(p.Tap(Notice + "buttonYes"));
		p.Wait(1);
		Assert.Equal(0, (int)U.contract);
		Build b = U.buildList.Find(x => x.ID != 0);
		Assert.Equal(1, b.level);
		Assert.Equal("New building: " + Localization.Get("Name_Build" + b.ID) + "!", p.Text("GameManager/popupAlbumNews/lb_news_detail"));
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Key("escape"); // the back key cuts its flight into the album short (J08): touch comes back
		p.Wait(2);
		Assert.Equal("4", p.Text(Build + "00_build/lb_buy_cost"));
		p.Tap(Build + "00_build/btnBuy");
		Assert.Equal("[362200]Not enough contracts.[-]", p.Text(Notice + "lb_text"));
		p.Tap(Notice + "buttonOk");

		// Reward: the timer runs out while away, then a tap on the building pays coinPower x level.
		p.Away(1100);
		p.Wait(0.1f);
		string home = "GameManager/goHome/BuildController/build" + b.ID;
		Assert.Contains(home + "/goReward", p.Screen(home));
		// The coin count is read just before the tap on the building. After the tap the balance
		// must have grown by at least coinPower, and the timer must be running again.
		long coin = (long)U.coin;
		Assert.True(p.Tap(home));
		Assert.True((long)U.coin >= coin + U.buildBaseList.Find(x => x.ID == b.ID).coinPower);
		Assert.True(b.remainTime > 0);

		U.contract = 1000;
		// Keeps buying, closing album news and declining the review request, at most 12 times,
		// until a repeat purchase raises some building to level 2.
		for (int i = 0; i < 12 && !U.buildList.Exists(x => x.level == 2); i++) {
			p.Tap(Build + "00_build/btnBuy");
			p.Tap(Notice + "buttonYes");
			p.Wait(1);
			if (Shown("GameManager/popupAlbumNews")) p.Tap("GameManager/popupAlbumNews/btn_close");
			p.Wait(2);
			if (Shown(Notice + "buttonNo")) p.Tap(Notice + "buttonNo"); // the review request (J43)
		}
		b = U.buildList.Find(x => x.level == 2);
		Assert.Contains("Lv.2", p.Text("TextNotice/box/lb_text"));
		int contract = (int)U.contract;
		// For a building with ID 3, the row is "BotUI/go_Build/grid/03_build" and its timer at the
		// scene root is "03_build_3".
		string row = string.Format("{0}{1:D2}_build", Build, b.ID), timer = string.Format("{0:D2}_build_{0}", b.ID);
		Assert.Contains(Host.Roots, g => g.name == timer);
		// Selling that level-2 building returns 2 contracts and removes its entry, its row and its
		// root timer.
		Assert.True(p.Tap(row + "/btnSell"));
		p.Tap(Notice + "buttonYes");
		Assert.Equal(contract + 2, (int)U.contract);
		Assert.DoesNotContain(U.buildList, x => x.ID == b.ID);
		p.Wait(0.1f);
		Assert.DoesNotContain(row, p.Screen("BotUI/go_Build"));
		Assert.DoesNotContain(Host.Roots, g => g.name == timer); // the row's cooldown timer goes with it
	}

	/// <summary>A hero strong enough for the first bosses (power about 500), with the field tab open.</summary>
	static Player Fighter() {
		// A 10.5 s hold on the hero button levels it for the first bosses. Coins are refilled
		// because the hold spent them.
		Player p = Begin(10000000, 0);
		p.Hold(Hero, 10.5f);
		U.coin = 10000000;
		p.Tap("BotUI/tg_field");
		return p;
	}

	/// <summary>
	/// The first boss has 10,000 HP and costs 5,000 coins, with a range that allows up to 100 coins
	/// earned meanwhile. 25 attacks bring its HP to 0. After the 4 s victory, field 1 is cleared
	/// and current, field 2 and ally 10 unlock, and the map becomes 2. Tapping field 0 moves back
	/// to map 1, and tapping the cleared field 1 moves again without a battle.
	/// </summary>
	[Fact]
	public void J26_J27_a_won_boss_clears_the_field_unlocks_the_next_and_its_ally_then_move_back() {
		Player p = Fighter();
		Assert.True(p.Tap(Field + "[1]/btn_action"));
		Assert.Equal("$10000", p.Text(Boss + "lb_hp"));
		Assert.Equal("5,000", p.Text(Boss + "lb_price"));
		Assert.True(p.Tap(Boss + "btn_start"));
		Assert.False(p.Tap("GameManager/touchPos")); // the boss popup's wall takes it
		Assert.InRange((long)U.coin, 10000000 - 5000, 10000000 - 4900);
		Assert.Equal("Clockwork LOOP", SoundManager.Music.name);
		for (int i = 0; i < 25; i++) p.Tap(Boss + "btn_attack");
		Assert.Equal("$0", p.Text(Boss + "lb_hp"));
		Assert.True(Shown(Boss + "goSuccess"));
		Assert.False(p.Tap(Boss + "btn_attack")); // touch is off while the victory plays
		p.Wait(4);
		Assert.False(Shown("GameManager/popupBoss"));
		Assert.True(U.fieldList[1].isClear && U.fieldList[1].isHere);
		Assert.False(U.fieldList[2].isLock);
		Assert.False(U.allyList[10].isLock);
		Assert.Equal(2, U.mapNo);
		Assert.Contains(Field + "[1]/icon_select", p.Screen(Field + "[1]"));
		Assert.Contains("Boss", p.Text("GameManager/popupAlbumNews/lb_news_detail"));
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Wait(2);
		Assert.Equal("stage2_sea", SoundManager.Music.name);

		Assert.True(p.Tap(Field + "/btn_action"));
		Assert.Equal(1, U.mapNo);
		p.Wait(1.5f);
		Assert.Equal("stage1_sudden01", SoundManager.Music.name);
		Assert.False(Shown("GameManager/wall"));
		Assert.True(p.Tap(Field + "[1]/btn_action")); // a cleared field is a move, not a battle
		Assert.False(Shown("GameManager/popupBoss"));
		Assert.Equal(2, U.mapNo);
	}

	/// <summary>
	/// Covers fights that end without a win. Too few coins gives a notice and no popup. Giving up
	/// before the start charges nothing. Closing mid-battle and confirming shows the failure.
	/// Leaving the boss alone freezes the belt for at least 20 s while the game is not ready, and
	/// the failure shows by 31 s. Afterwards the belt moves, field 1 stays uncleared and map 1's
	/// music plays.
	/// </summary>
	[Fact]
	public void J26_J27_too_few_coins_give_up_before_and_during_and_a_lost_battle() {
		Player p = Fighter();
		U.coin = 100; // after the rows were refreshed: the button still takes the tap
		Assert.True(p.Tap(Field + "[1]/btn_action"));
		Assert.Equal("[362200]Not enough coins.[-]", p.Text(Notice + "lb_text"));
		Assert.False(Shown("GameManager/popupBoss"));
		p.Tap(Notice + "buttonOk");

		U.coin = 10000000;
		p.Tap(Field + "[1]/btn_action");
		Assert.True(p.Tap(Boss + "btn_giveup"));
		Assert.False(Shown("GameManager/popupBoss"));
		Assert.InRange((long)U.coin, 10000000, 10000100);

		p.Tap(Field + "[1]/btn_action");
		p.Tap(Boss + "btn_start");
		p.Tap(Boss + "btn_attack");
		Assert.True(p.Tap(Boss + "btn_close"));
		Assert.True(p.Tap(Notice + "buttonYes"));
		Assert.True(Shown(Boss + "goFail"));
		p.Wait(3);
		Assert.False(Shown("GameManager/popupBoss"));

		p.Tap(Field + "[1]/btn_action");
		long coin = (long)U.coin;
		p.Tap(Boss + "btn_start");
		Assert.InRange((long)U.coin, coin - 5000, coin - 4900);
		string belt = p.Screen("TargetController");
		p.Wait(20);
		Assert.Equal(belt, p.Screen("TargetController")); // the belt and the field events hold off
		Assert.False(GameManager.CheckReady());
		p.Wait(11);
		Assert.True(Shown(Boss + "goFail"));
		p.Wait(3);
		Assert.False(Shown("GameManager/popupBoss"));
		p.Wait(0.5f);
		Assert.NotEqual(belt, p.Screen("TargetController"));
		Assert.False(U.fieldList[1].isClear);
		Assert.Equal(1, U.mapNo);
		Assert.Equal("stage1_sudden01", SoundManager.Music.name);
	}

	/// <summary>
	/// Store entry 0 sells 100,000 coins for rubies: refused with none, and with 190 rubies it pays
	/// out and leaves 90. Entries 1 to 3 use up those 90: one clears skill 1's cooldown, and the
	/// others add buffs 2 and 100 with long durations. A ruby pack goes through billing unpaid, and
	/// a restore finds nothing, so rubies stay at 0.
	/// </summary>
	[Fact]
	public void J28_store_items_for_rubies_and_ruby_packs_through_billing_unpaid() {
		Player p = Begin(100000, 9);
		p.Tap(Skill + "[1]/btn_levelup");
		p.Tap(Skill + "[1]/btn_skill"); // AUTO, now cooling down
		U.coin = 0;
		Assert.True(p.Tap("BotUI/tg_store"));
		Assert.Equal("100,000", p.Text(Store + "/lb_detail"));
		p.Tap(Store + "/btn_buy");
		Assert.Equal("[362200]Not enough rubies.[-]", p.Text(Notice + "lb_text"));
		p.Tap(Notice + "buttonOk");
		Assert.InRange((long)U.coin, 0, 10);

		U.ruby = 190;
		p.Tap(Store + "/btn_buy");
		Assert.InRange((long)U.coin, 100000, 100010);
		Assert.Equal(90, (int)U.ruby);
		Assert.True(U.skillList[1].remainTime > 0);
		p.Tap(Store + "[1]/btn_buy");
		p.Tap(Store + "[2]/btn_buy");
		p.Tap(Store + "[3]/btn_buy");
		Assert.Equal(0, (int)U.ruby);
		Assert.Equal(0f, U.skillList[1].remainTime);
		Assert.Contains(U.buffList, s => s.ID == 2 && s.skilltime > 290);
		Assert.Contains(U.buffList, s => s.ID == 100 && s.skilltime > 10700);
		p.Tap("BotUI/tg_skill");
		Assert.DoesNotContain("lb_cooltime", p.Screen(Skill + "[1]"));
		p.Tap("BotUI/tg_store");

		p.Tap(Store + "[4]/btn_buy");
		p.Wait(1);
		Assert.Contains("Billing: purchase ruby_tier1 not paid", Host.Printed);
		Assert.Equal(0, (int)U.ruby);
		p.Tap("TopUI/btn_option");
		p.Wait(1);
		Assert.True(p.Tap("GameManager/popupOption/btn_restore"));
		p.Wait(1);
		Assert.Contains("Billing: restore, 0 owned", Host.Printed);
		Assert.Equal(0, (int)U.ruby);
	}

	/// <summary>
	/// Levelling skill row 5 opens the rebirth notice, here showing 2/200. Rebirth resets the level
	/// to 1 and coins to 0 but keeps both buildings. The reward popup shows 2 contracts, paid when
	/// it closes, and rebirthPoint drops to 0.
	/// </summary>
	[Fact]
	public void J29_rebirth_from_the_notice_to_the_reward() {
		Player p = Begin(1000000, 0);
		p.Hold(Hero, 6f);
		U.contract = 2;
		p.Tap("BotUI/tg_build");
		p.Tap("BotUI/go_Build/grid/00_build/btnBuy");
		p.Tap(Notice + "buttonYes");
		p.Wait(1);
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Wait(2);
		p.Tap("BotUI/tg_skill");
		Assert.True(p.Tap(Skill + "[5]/btn_levelup"));
		p.Wait(1);
		Assert.Equal("2/200", p.Text("GameManager/popupRebirthNotice/lb_contractTotal"));
		Assert.True(p.Tap("GameManager/popupRebirthNotice/btn_rebirth"));
		Assert.True(Shown("GameManager/rebirth"));
		p.Wait(5);
		Assert.Equal(1, U.rebirth);
		Assert.Equal(1, (int)U.level);
		Assert.Equal(0, (long)U.coin);
		Assert.Equal(2, U.buildList.Count); // buildings stay
		Assert.Equal("2", p.Text("GameManager/popupRebirthReward/lb_contract_count"));
		Assert.True(p.Tap("GameManager/popupRebirthReward/btn_close"));
		Assert.Equal(2, (int)U.contract);
		Assert.Equal(0, (int)U.rebirthPoint);
		Assert.True(Shown("BotUI/tg_build")); // after a rebirth every tab shows
	}
}
